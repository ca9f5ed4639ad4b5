/*
 * Returns the index of the first option whose text equals the value; with no match it returns the
 * option count (three options give 3).
 */
using UnityEngine;
using UnityEngine.UI;

public class CutsceneEditorUIHelper
{
    public static int GetDropdownIndex(Dropdown dd, string value)
    {
        int index = 0;

        foreach (Dropdown.OptionData od in dd.options)
        {
            if (od.text == value)
            {
                break;
            }

            index++;
        }

        return index;
    }
}
