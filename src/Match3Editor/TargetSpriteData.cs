/*
 * Dropdown option that also carries the TargetType it stands for.
 */
using System;
using Match3;
using UnityEngine.UI;

namespace Match3Editor
{
    [Serializable]
    public class TargetSpriteData : Dropdown.OptionData
    {
        public TargetType Type;
    }
}
