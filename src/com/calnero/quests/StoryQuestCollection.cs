/*
 * Keeps the story placement of quests and, on demand, derives per-episode requirement graphs and
 * last-quest ids from it. ComposeGraphs resets all three dictionaries and must run before
 * EpisodeQuestGraphs or EpisodeLastQuest hold anything. It also fills the quest-id index that
 * GetStoryQuestByQuestId reads, and that method rebuilds the index itself whenever its size
 * differs from the list's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.calnero.quests
{
    /// <summary>
    /// The story place of every quest (collection "StoryQuests"). ComposeGraphs builds, for each
    /// episode, the graph of its quests (a quest hangs under the quests of the same episode it
    /// requires) and notes each episode's last quest.
    /// </summary>
    public class StoryQuestCollection : ScriptableObject
    {
        public List<StoryQuest> StoryQuests = new List<StoryQuest>();

        [NonSerialized] public Dictionary<int, Graph<StoryQuest>> EpisodeQuestGraphs = new Dictionary<int, Graph<StoryQuest>>();
        [NonSerialized] public Dictionary<int, int> EpisodeLastQuest = new Dictionary<int, int>();

        private Dictionary<int, StoryQuest> _byQuestId = new Dictionary<int, StoryQuest>();

        public void ComposeGraphs(QuestCollection questCollection)
        {
            EpisodeQuestGraphs = new Dictionary<int, Graph<StoryQuest>>();
            EpisodeLastQuest = new Dictionary<int, int>();
            _byQuestId = new Dictionary<int, StoryQuest>();
            foreach (var storyQuest in StoryQuests)
            {
                // With duplicate quest ids the later entry overwrites the earlier one here.
                _byQuestId[storyQuest.QuestId] = storyQuest;
            }

            // Episodes are grouped by EpisodeNo alone and handled in ascending order; AreaNo plays
            // no part in the grouping.
            foreach (var episode in StoryQuests.GroupBy(q => q.EpisodeNo).OrderBy(g => g.Key))
            {
                var graph = new Graph<StoryQuest>(episode.Count());
                foreach (var storyQuest in episode)
                {
                    // Every quest of the episode becomes a node before any edge is added, so an
                    // edge can point at a quest listed later.
                    graph.Add(storyQuest);
                }
                foreach (var storyQuest in episode)
                {
                    // A quest unknown to the quest collection, or a null collection, leaves its
                    // node without parents.
                    var quest = questCollection != null ? questCollection.FindQuestById(storyQuest.QuestId) : null;
                    if (quest == null)
                    {
                        continue;
                    }
                    foreach (var requiredId in quest.RequiredQuests)
                    {
                        StoryQuest parent;
                        // Requirements from other episodes or without a story entry add no edge;
                        // for example, quest 12 of episode 2 requiring 7 (episode 1) and 10
                        // (episode 2) gets only the edge 10 to 12.
                        if (_byQuestId.TryGetValue(requiredId, out parent) && parent.EpisodeNo == episode.Key)
                        {
                            graph.Add(parent, storyQuest);
                        }
                    }
                }
                EpisodeQuestGraphs[episode.Key] = graph;

                // The flagged quest wins; without one, the group's last entry in list order is
                // used.
                var last = episode.FirstOrDefault(q => q.IsLastQuest) ?? episode.Last();
                EpisodeLastQuest[episode.Key] = last.QuestId;
            }
        }

        public StoryQuest GetStoryQuestByQuestId(int questId)
        {
            StoryQuest found;
            // Rebuilt when the counts differ, for example before ComposeGraphs has run; duplicate
            // ids keep their first entry.
            if (_byQuestId.Count != StoryQuests.Count)
            {
                _byQuestId = StoryQuests.GroupBy(q => q.QuestId).ToDictionary(g => g.Key, g => g.First());
            }
            return _byQuestId.TryGetValue(questId, out found) ? found : null;
        }

        /// <summary>
        /// The story quests of one episode of an area, keyed by quest id.
        /// </summary>
        public Dictionary<int, StoryQuest> GetStoryQuestsByEpisode(int areaNo, int episodeNo)
        {
            return StoryQuests.Where(q => q.AreaNo == areaNo && q.EpisodeNo == episodeNo)
                .GroupBy(q => q.QuestId).ToDictionary(g => g.Key, g => g.First());
        }
    }
}
