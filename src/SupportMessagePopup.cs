/*
 * Lets an operator send newspaper messages carrying rewards to one or more players. The reward
 * rows are SupportMessageRewardItem children of RewardArea, added one at a time or replaced by a
 * preset. Sending validates the rows and the comma-separated ids, builds one message from
 * newspaper data 1 with layout 3, and sends it to each id with a frame between sends. A shared
 * counter of pending sends and a list of failed ids decide when and how the batch result popup is
 * shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using DG.Tweening;
using UnityEngine;
using com.calnero.localization;
using UnityEngine.UI;
using Zenject;
using com.calnero.quests;
using com.calnero.managers.exchangeManager;

public class SupportMessagePopup : BasePopup
{
	[Inject] private MessageManager _messageManager;
	[Inject] private NewspaperManager _newspaperManager;
	[Inject] private FluxManager _fluxManager;
	[SerializeField] SupportMessageRewardItem SupportRewardItemPrefab;
	[SerializeField] InputField PlayerId;
	[SerializeField] Button SendButton;
	[SerializeField] Button AddButton;
	[SerializeField] Button CloseButton;
	[SerializeField] RectTransform RewardArea;
	[SerializeField] List<ExchangeData> Rewards;
	[SerializeField] Button PresetButton1;
	[SerializeField] Button PresetButton2;
	[SerializeField] Button PresetButton3;

	/// <summary>
	/// Sends still pending in the current batch; OnRoutineFinish runs when it reaches zero.
	/// </summary>
	int _sendingCount;
	List<string> _failedIds;

	void Start()
	{
		SendButton.onClick.AddListener(() => SendMany());
		// New rows start with value 0, which IsValid rejects until a positive amount is typed.
		AddButton.onClick.AddListener(() => AddReward(new ExchangeData(ExchangeType.Currency, 1, 0)));
		CloseButton.onClick.AddListener(Close);
		PresetButton1.onClick.AddListener(Preset1Click);
		PresetButton2.onClick.AddListener(Preset2Click);
		PresetButton3.onClick.AddListener(Preset3Click);
	}

	[ContextMenu("Send")]
	void Send()
	{
		if (IsValid())
		{
			SendButton.interactable = false;
			FluxNewspaperMessage message = _newspaperManager.GetNewspaperData(1).ToFluxNewspaperMessage();
			message.FluxNewspaperData.NewspaperLayout = 3;
			message.FluxNewspaperData.Rewards = GetRewards();
			// The id sent to is the typed id plus the second dot-separated part of the app uid,
			// e.g. uid "a.b" and id "0123456789" give "0123456789.b".
			string id = PlayerId.text + "." + _fluxManager.GetUserApp().appuid.Split('.')[1];
			string confirmText = "User: " + id + "\n"; 
			foreach (var reward in message.FluxNewspaperData.Rewards)
			{
				confirmText = confirmText + "t:" + reward.Type + "  st:" + reward.SubType + "  v:" + reward.Value + "\n";
			}

			SendMessage(message, id, () =>
			{
				PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData("Support Message Sent", confirmText, new string[0], null, "Okay", null, String.Empty));

				SendButton.interactable = true;
			}, () =>
			{
				PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData("Support Message Fail!", "Message send failed.", new string[0], null, "Okay", null, String.Empty));

			});
		}
	}

	[ContextMenu("SendMany")]
	void SendMany()
	{
		if (IsValid())
		{
			StartCoroutine(SendManyRoutine());
		}
	}

	IEnumerator SendManyRoutine()
	{
		SendButton.interactable = false;
		FluxNewspaperMessage message = _newspaperManager.GetNewspaperData(1).ToFluxNewspaperMessage();
		message.FluxNewspaperData.NewspaperLayout = 3;
		message.FluxNewspaperData.Rewards = GetRewards();

		string[] ids = GetIds();

		// The counter is set to the full count before any send, so a callback that runs early
		// cannot bring it to zero before the last send is made.
		_sendingCount = ids.Length;
		_failedIds = new List<string>();

		foreach (var rawId in ids)
		{
			var fluxId = rawId + "." + _fluxManager.GetUserApp().appuid.Split('.')[1];

			// All ids share the same message object and reward list.
			SendMessage(message, fluxId,
			() =>
			{

				LogManager.sendLogEvent("Support message sent to:" + fluxId, LogPriority.Low, "SupportMessagePopup", "SendManyRoutine");
				_sendingCount--;
				if (_sendingCount == 0)
				{
					OnRoutineFinish();
				}
			},
			() =>
			{
				LogManager.sendLogErrorEvent("Support message sent failed for:" + fluxId, LogPriority.Low, "SupportMessagePopup", "SendManyRoutine");
				_failedIds.Add(rawId);
				_sendingCount--;
				if (_sendingCount == 0)
				{
					OnRoutineFinish();
				}
			});

			yield return null;
		}
	}

	private void OnRoutineFinish()
	{
		if (_failedIds.Count > 0)
		{
			string failedIds = string.Join(", ", _failedIds.ToArray());
			PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData("Support Message Batch", "Failed for: " + failedIds, new string[0], null, "Okay", null, String.Empty));
		}
		else
		{
			PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData("Support Message Batch", "Success", new string[0], null, "Okay", null, String.Empty));
		}

		SendButton.interactable = true;
	}

	/// <summary>
	/// errorCallback runs only if _messageManager.SendMessage throws during the call; the value
	/// passed to the success callback is ignored.
	/// </summary>
	private void SendMessage(FluxNewspaperMessage message, string fluxId, Action callback, Action errorCallback)
	{
		try
		{
			_messageManager.SendMessage(message, fluxId, FluxMessageType.Request, (value) =>
			{
				callback();
			} );
		}
		catch
		{
			errorCallback();
		}
	}

	private List<ExchangeData> GetRewards()
	{
		List<ExchangeData> exchangeDataList = new List<ExchangeData>();

		foreach (var rewards in RewardArea.GetComponentsInChildren<SupportMessageRewardItem>())
		{
			exchangeDataList.Add(rewards.GetReward());
		}

		return exchangeDataList;
	}

	private void Close()
	{
		PopupManager.Hide<SupportMessagePopup>();
	}

	private void AddReward(ExchangeData value)
	{
		// childCount includes every child of RewardArea, and AddReward keeps AddButton as the last
		// sibling so new rows go before it; with the button inside, this allows at most six rows.
		if (RewardArea.childCount < 7)
		{
			var reward = Instantiate(SupportRewardItemPrefab, RewardArea);
			reward.Init(Rewards, value);
			AddButton.transform.SetAsLastSibling();
		}
	}

	private bool IsValid()
	{
		bool isValid = true;

		foreach (var reward in RewardArea.GetComponentsInChildren<SupportMessageRewardItem>())
		{
			if (!reward.IsValid())
			{
				reward.transform.DOShakePosition(.25f, 30);
				isValid = false;
			}
		}
		// Fewer than two children means no reward row besides the first child, which is shaken to
		// point at it.
		if (RewardArea.transform.childCount < 2)
		{
			RewardArea.transform.GetChild(0).DOShakePosition(.25f, 30);
			isValid = false;
		}

		// Each id must be exactly 10 characters; the first bad one ends the check. Empty input
		// splits into one empty string, so it fails here.
		foreach (var id in GetIds())
		{
			if (id.Length != 10)
			{
				PlayerId.transform.DOShakePosition(.25f, 30);
				isValid = false;
				return false;
			}
		}

		return isValid;
	}

	private string[] GetIds()
	{
		// Whitespace is removed and written back into the field, e.g. " 0123456789 , 9876543210"
		// becomes "0123456789,9876543210" and then two ids.
		PlayerId.text = Regex.Replace(PlayerId.text, @"\s+", string.Empty);
		var splittedIds = PlayerId.text.Split(',');
		return splittedIds;
	}

	private void AplyPreset(List<ExchangeData> rewards)
	{
		//Destroys existing rewards

		foreach (var item in RewardArea.GetComponentsInChildren<SupportMessageRewardItem>())
		{
			// DestroyImmediate removes the rows now; Destroy would leave them counted in
			// childCount until the end of the frame and make AddReward's limit refuse the preset
			// rows.
			DestroyImmediate(item.gameObject);
		}
		foreach (var reward in rewards)
		{
			AddReward(reward);
		}
	}

	private void Preset1Click()
	{
		List<ExchangeData> presetData = new List<ExchangeData>();
		presetData.Add(new ExchangeData(ExchangeType.Item, 3, 1));
		presetData.Add(new ExchangeData(ExchangeType.Item, 4, 1));
		presetData.Add(new ExchangeData(ExchangeType.ResourceTime, 1, 10800));
		AplyPreset(presetData);
	}
	private void Preset2Click()
	{
		List<ExchangeData> presetData = new List<ExchangeData>();
		presetData.Add(new ExchangeData(ExchangeType.Item, 5, 1));
		presetData.Add(new ExchangeData(ExchangeType.Item, 4, 1));
		presetData.Add(new ExchangeData(ExchangeType.Item, 3, 1));
		presetData.Add(new ExchangeData(ExchangeType.ResourceTime, 1, 21600));
		AplyPreset(presetData);
	}
	private void Preset3Click()
	{
		List<ExchangeData> presetData = new List<ExchangeData>();
		presetData.Add(new ExchangeData(ExchangeType.Item, 4, 2));
		presetData.Add(new ExchangeData(ExchangeType.Item, 3, 2));
		presetData.Add(new ExchangeData(ExchangeType.Item, 1, 2));
		presetData.Add(new ExchangeData(ExchangeType.Currency, 1, 2500));
		presetData.Add(new ExchangeData(ExchangeType.ResourceTime, 1, 10800));
		AplyPreset(presetData);
	}
}
