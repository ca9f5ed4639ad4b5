/*
 * Writes a given level name into a TextMeshPro label.
 */
using TMPro;
using UnityEngine;

namespace Match3
{
    public class LevelNameView:MonoBehaviour
    {
        public TextMeshProUGUI levelNameText;

        public void Set(string name)
        {
            levelNameText.text = name;
        }
    }
}
