/*
 * Finds quests by id through an index built on the first lookup. Building the index replaces each
 * task of each quest with the result of TaskFactory.Create. The index is rebuilt whenever its size
 * differs from the size of QuestList.
 */
using System.Collections.Generic;
using com.calnero.core.objective;
using UnityEngine;

namespace com.calnero.quests
{
    /// <summary>
    /// Every quest of the game (collection "Quests").
    /// </summary>
    public class QuestCollection : ScriptableObject
    {
        public List<Quest> QuestList = new List<Quest>();

        private Dictionary<int, Quest> _byId;

        public Quest FindQuestById(int id)
        {
            // A size mismatch, such as quests added to QuestList after the last build, rebuilds
            // the whole index.
            if (_byId == null || _byId.Count != QuestList.Count)
            {
                _byId = new Dictionary<int, Quest>();
                foreach (var quest in QuestList)
                {
                    for (int i = 0; i < quest.Tasks.Count; i++)
                    {
                        quest.Tasks[i] = TaskFactory.Create(quest.Tasks[i]);
                    }
                    _byId[quest.Id] = quest;
                }
            }
            Quest found;
            return _byId.TryGetValue(id, out found) ? found : null;
        }
    }
}
