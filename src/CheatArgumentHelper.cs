/*
 * Extension methods that store typed cheat arguments in a cheat's argumentDictionary and read them
 * back. Each type uses its own key prefix, so one logical key can exist once per type: "Score" as
 * an int lives under "int_Score" and as a string under "string_Score". Setters create the argument
 * object on first use and afterwards change that object in place, so a view that holds the object
 * shows the new value after a refresh. Getters log and return null when the stored entry is not of
 * the expected argument type.
 */
using com.calnero.managers.cheatManager;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CheatArgumentHelper
{
    /// <summary>
    /// The prefixes are prepended only to dictionary keys; the argument objects keep the bare key,
    /// which views show as their label.
    /// </summary>
    public const string PrefixInfo = "info_";
    public const string PrefixInt = "int_";
    public const string PrefixFloat = "float_";
    public const string PrefixString = "string_";
    public const string PrefixBool = "bool_";
    public const string PrefixButton = "button_";
    public const string PrefixDropdown = "dropdown_";

    /// <summary>
    /// Shared by every cheat; RefreshView reads it, so it has to be assigned before any cheat calls
    /// RefreshView.
    /// </summary>
    public static CheatView CurrentCheatView;

    public static void SetIntArgument(this BaseCheat self, string key, int value)
    {
        // The first call creates a CheatArgumentInt with the bare key; later calls only replace
        // Value and keep the same object.
        if (!self.argumentDictionary.ContainsKey(PrefixInt + key))
        {
            self.argumentDictionary[PrefixInt + key] = new CheatArgumentInt() { Key = key, Value = value };
        }
        else
        {
            (self.argumentDictionary[PrefixInt + key] as CheatArgumentInt).Value = value;
        }
    }

    public static int? GetIntArgument(this BaseCheat self, string key)
    {
        // The as cast yields null when the entry is not a CheatArgumentInt. Null is also returned
        // when the stored Value is itself null, which the int view stores for text it cannot
        // parse.
        var argument = self.argumentDictionary[PrefixInt + key] as CheatArgumentInt;

        if (argument == null)
        {
            Debug.LogError("Invalid type");
            return null;
        }

        return argument.Value;
    }

    public static void SetFloatArgument(this BaseCheat self, string key, float value)
    {
        if (!self.argumentDictionary.ContainsKey(PrefixFloat + key))
        {
            self.argumentDictionary[PrefixFloat + key] = new CheatArgumentFloat() { Key = key, Value = value };
        }
        else
        {
            (self.argumentDictionary[PrefixFloat + key] as CheatArgumentFloat).Value = value;
        }
    }

    public static float? GetFloatArgument(this BaseCheat self, string key)
    {
        // Works like GetIntArgument. A null result can mean either a type mismatch or a value the
        // float view could not parse.
        var argument = self.argumentDictionary[PrefixFloat + key] as CheatArgumentFloat;

        if (argument == null)
        {
            Debug.LogError("Invalid type");
            return null;
        }

        return argument.Value;
    }

    public static void SetStringArgument(this BaseCheat self, string key, string value)
    {
        if (!self.argumentDictionary.ContainsKey(PrefixString + key))
        {
            self.argumentDictionary[PrefixString + key] = new CheatArgumentString() { Key = key, Value = value };
        }
        else
        {
            (self.argumentDictionary[PrefixString + key] as CheatArgumentString).Value = value;
        }
    }

    public static string GetStringArgument(this BaseCheat self, string key)
    {
        var argument = self.argumentDictionary[PrefixString + key] as CheatArgumentString;

        if (argument == null)
        {
            Debug.LogError("Invalid type");
            return null;
        }

        return argument.Value;
    }

    public static void SetBoolArgument(this BaseCheat self, string key, bool value)
    {
        if (!self.argumentDictionary.ContainsKey(PrefixBool + key))
        {
            self.argumentDictionary[PrefixBool + key] = new CheatArgumentBool() { Key = key, Value = value };
        }
        else
        {
            (self.argumentDictionary[PrefixBool + key] as CheatArgumentBool).Value = value;
        }
    }

    public static bool? GetBoolArgument(this BaseCheat self, string key)
    {
        var argument = self.argumentDictionary[PrefixBool + key] as CheatArgumentBool;

        if (argument == null)
        {
            Debug.LogError("Invalid type");
            return null;
        }

        return argument.Value;
    }

    /// <summary>
    /// Info entries have no getter here; CheatArgumentViewInfo shows them read-only.
    /// </summary>
    public static void SetInfo(this BaseCheat self, string key, string value)
    {
        if (!self.argumentDictionary.ContainsKey(PrefixInfo + key))
        {
            self.argumentDictionary[PrefixInfo + key] = new CheatArgumentInfo() { Key = key, Value = value };
        }
        else
        {
            (self.argumentDictionary[PrefixInfo + key] as CheatArgumentInfo).Value = value;
        }
    }

    /// <summary>
    /// Calling again replaces the option list and resets both Default and Selected to defaultValue,
    /// discarding the earlier choice. With defaultValue 0, the first option is preselected.
    /// </summary>
    public static void SetDropdownArgument(this BaseCheat self, string key, List<string> options, int defaultValue = 0)
    {
        if (!self.argumentDictionary.ContainsKey(PrefixDropdown + key))
        {
            self.argumentDictionary[PrefixDropdown + key] = new CheatArgumentDropdown() { Key = key, Options = options, Default = defaultValue, Selected = defaultValue };
        }
        else
        {
            (self.argumentDictionary[PrefixDropdown + key] as CheatArgumentDropdown).Options = options;
            (self.argumentDictionary[PrefixDropdown + key] as CheatArgumentDropdown).Default = defaultValue;
            (self.argumentDictionary[PrefixDropdown + key] as CheatArgumentDropdown).Selected = defaultValue;
        }
    }

    public static string GetDropdownArgument(this BaseCheat self, string key)
    {
        var argument = self.argumentDictionary[PrefixDropdown + key] as CheatArgumentDropdown;

        if (argument == null)
        {
            Debug.LogError("Invalid type");
            return null;
        }

        return argument.GetSelected();
    }

    /// <summary>
    /// Calling again replaces the callback on the existing object, so two calls with the same key
    /// keep only the last callback.
    /// </summary>
    public static void SetButtonArgument(this BaseCheat self, string key, Action callback)
    {
        if (!self.argumentDictionary.ContainsKey(PrefixButton + key))
        {
            self.argumentDictionary[PrefixButton + key] = new CheatArgumentButton() { Key = key, Callback = callback };
        }
        else
        {
            (self.argumentDictionary[PrefixButton + key] as CheatArgumentButton).Callback = callback;
        }
    }

    /// <summary>
    /// Redraws whichever CheatView is stored in CurrentCheatView, regardless of which cheat makes
    /// the call.
    /// </summary>
    public static void RefreshView(this BaseCheat self)
    {
        CurrentCheatView.RefreshView();
    }
}
