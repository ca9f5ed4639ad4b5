/*
 * Keeps the ids of completed cutscenes in a list without duplicates; adding an id that is already
 * present does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CutsceneProgressInfo
{
	public List<int> completedCutsceneList = new List<int>();

	public void AddCompletedCutscene(int cutsceneId)
	{
		if(completedCutsceneList.Contains(cutsceneId))
		{
			return;
		}

		completedCutsceneList.Add(cutsceneId);
	}

	public bool IsCutsceneCompleted(int cutsceneId)
	{
		return completedCutsceneList.Contains(cutsceneId);
	}
}
