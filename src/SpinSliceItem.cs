using com.calnero.localization;
using UnityEngine;
using UnityEngine.UI;

public class SpinSliceItem : MonoBehaviour
{
#pragma warning disable 0649
	[SerializeField] SpinWheel Wheel;

	[SerializeField] Image Image;
	[SerializeField] Text Text;
#pragma warning restore 0649

	private void OnValidate()
	{
		Image = GetComponentInChildren<Image>();
		Text = GetComponentInChildren<Text>();
		// Each slice sits one sibling step further round, 45 degrees apart, so the third child
		// (index 2) is turned to 90; this assumes eight slices.
		Wheel = transform.parent.GetComponent<SpinWheel>();

		//The number 45 is hardcoded.  Like "Fixed data->>UI change via code".

		transform.eulerAngles = new Vector3(0, 0, transform.GetSiblingIndex() * 45);
	}

	public void Init(SpinPackage spinPackage)
	{
		//Check what reward it is.  If jackpot, display different sprite.

		if(spinPackage.IsJackpot())
		{
			Image.sprite = Wheel.GetJackpotSprite();
		}
		else
		{
			// Non-jackpot packages must carry at least one reward; only the first decides the
			// sprite.
			Image.sprite = spinPackage.Rewards[0].GetSprite();
		}

		Text.text = spinPackage.Text.Replace("[[minutes]]", LocalizationManager.Instance.GetLocalizedString("ui.time.single.minute.plural"));
	}
}
