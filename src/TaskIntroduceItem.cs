/*
 * Sets one intro slot's icon from a quest, loading the sprite through TaskIconProvider.
 */
using com.calnero.quests;
using com.calnero.sounds;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class TaskIntroduceItem : MonoBehaviour
{
	[SerializeField] private Image TaskIcon;

	public void Refresh(ActiveQuest activeQuest, SoundManager soundManager, TaskIconProvider taskIconProvider)
	{
		// The icon is assigned inside the callback, so it may appear after Refresh returns. The
		// sound plays at once and does not wait for the icon.
		taskIconProvider.GetSprite(activeQuest.Id, sprite =>
		{
			if (TaskIcon != null)
			{
				TaskIcon.sprite = sprite;
			}
			else
			{
				Debug.LogError($"Can't find task icon for: {activeQuest.Id}");
			}
		});
		
		soundManager.PlaySound("4");
	}
}
