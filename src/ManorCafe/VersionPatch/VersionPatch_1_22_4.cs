/*
 * Recomputes the active area and episode numbers in the saved "EpisodicQuests" data from the
 * quests that the "Quests" data marks as completed. Each table maps a quest key to an area or
 * episode number, and a completed quest marks that number as finished. The lowest unfinished
 * number becomes active, and the result is synced back. An exception is logged and the success
 * callback is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore.DataGenerator;
using FluxPayment;
using Zenject;

namespace ManorCafe.VersionPatch
{
	public class VersionPatch_1_22_4: VersionPatchBase
	{
		
		[Inject]
		private VersionUpdater _versionUpdater;

		private readonly Version _version;

		private readonly Dictionary<string, int> _episodeLastQuests;
		private readonly Dictionary<string, int> _areaLastQuests;

		public VersionPatch_1_22_4()
		{
			_version = new Version("1.22.4");

			_episodeLastQuests = new Dictionary<string, int> {
				{"40",1},   
				{"51",2}, 
				{"62", 3},  
				{"73", 4},  
				{"103", 5},  
				{"121", 6}, 
				{"137", 7},
				{"155", 8}, 
				{"180", 9},
				{"206", 10}, 
				{"222", 11},
				{"240", 12},
				{"271", 13},
				{"306", 14},
				{"303", 15},
				{"181", 16}
			};

			_areaLastQuests = new Dictionary<string, int> {
				{"40",1},   
				{"73", 2},  
				{"155", 3},  
				{"240", 4},  
				{"181", 5}
			};

		}

		public override Version PatchVersion => _version;

		public override IEnumerator UpdateRoutine(Action success)
		{ 
			try
			{
				var questData = _versionUpdater.GetData<FluxQuestsData>("Quests");
				var episodicQuestData = _versionUpdater.GetData<FluxEpisodicQuestsData>("EpisodicQuests");

				var completedEpisodes = new List<int>();
				foreach (var questNEpisode in _episodeLastQuests)
				{
					if(questData.CompletedQuests.ContainsKey(questNEpisode.Key))
					{
						completedEpisodes.Add(questNEpisode.Value);
					}
				}

				var completedAreas = new List<int>();
				foreach (var questNarea in _areaLastQuests)
				{
					if(questData.CompletedQuests.ContainsKey(questNarea.Key))
					{
						completedAreas.Add(questNarea.Value);
					}
				}

				// Picks the smallest area number whose quest is not completed. For example, if
				// quests 40 and 73 are done, areas 1 and 2 are finished, so area 3 becomes active.
				// If all five are finished, FirstOrDefault yields 0.
				episodicQuestData.ActiveAreaNo = _areaLastQuests.Values.ToList().Where((id) => !completedAreas.Contains(id)).OrderBy((id) => id).FirstOrDefault();
				// Same rule for episodes. The order of the table does not matter, because the
				// values are sorted before the first one is taken.
				episodicQuestData.ActiveEpisodeNo = _episodeLastQuests.Values.ToList().Where((id) => !completedEpisodes.Contains(id)).OrderBy((id) => id).FirstOrDefault();
				

				_versionUpdater.SyncData("EpisodicQuests", episodicQuestData);

				LogManager.sendLogEvent("VersionUpdater.VersionPatch_1_22_4 success");
			}
			catch(Exception e)
			{
				
				LogManager.sendLogErrorEvent("VersionUpdater.VersionPatch_1_22_4: " + e.Message);
				yield break;
			}
			

			success();
		}


	}
}
