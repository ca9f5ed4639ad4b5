/*
 * One editable reward row in the support sender: a dropdown picks an entry from a shared list of
 * ExchangeData templates, and an input field holds the amount. The dropdown's option order is
 * taken to match that list, since GetReward builds an ExchangeData from the template at the
 * dropdown index plus the typed amount. The icon follows the dropdown, and the cancel button
 * destroys the row.
 */
using com.calnero.managers.exchangeManager;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SupportMessageRewardItem : MonoBehaviour
{
	[SerializeField]Dropdown RewardTypeDropdown;
	[SerializeField]InputField Value;
	[SerializeField]Image Image;
	[SerializeField]Button CancelButton;
	List<ExchangeData> _rewards;

	public void Init(List<ExchangeData> rewards,ExchangeData initialValue)
	{
		_rewards = rewards;
		SetReward(initialValue);
	}

	/// <summary>
	/// Start runs after Init when the row is created and initialised in the same frame, so _rewards
	/// is already set here.
	/// </summary>
	private void Start()
	{
		Image.sprite = GetReward().GetSprite();
		RewardTypeDropdown.onValueChanged.AddListener(OnValueChanged);
		CancelButton.onClick.AddListener(()=>Destroy(gameObject));
	}

	private void OnValueChanged(int value)
	{
		Image.sprite = GetReward().GetSprite();
	}

	public void SetReward(ExchangeData exchangeData)
	{
		// The dropdown shows the first template whose Type and SubType both match the given data.
		RewardTypeDropdown.value = _rewards.FindIndex((ed) => ed.Type == exchangeData.Type && ed.SubType == exchangeData.SubType);
		Value.text = exchangeData.Value.ToString();
	}

	public ExchangeData GetReward()
	{
		// int.Parse throws on empty or non-numeric text, so IsValid checks that case first.
		return new ExchangeData(_rewards[RewardTypeDropdown.value].Type, _rewards[RewardTypeDropdown.value].SubType, int.Parse(Value.text));
	}

	public bool IsValid()
	{
		int amount;
		// Checked before GetReward so that int.Parse never sees text that fails to parse.
		if (!int.TryParse(Value.text, out amount))
			return false;
		ExchangeData data = GetReward();
		// Only positive amounts count as valid, so zero and negative values are rejected.
		return data.Value>0;
	}
}
