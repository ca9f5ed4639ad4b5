/*
 * Holds one cutscene command in serialized form: an id, the command name, the ids it requires, and
 * string-valued parameters. The typed getters parse those strings on demand, and the optional
 * getters return a default only when the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

[Serializable]
public class CutsceneCommandData  
{
    public int id;
    public string commandName;
    public List<int> requirements = new List<int>();
    public StringStringDictionary parameters = new StringStringDictionary();

    public CutsceneCommandData() { }
    /// <summary>
    /// The copy gets id -1 and its own parameter dictionary with the same entries; requirements are
    /// not copied and stay a new empty list.
    /// </summary>
    public CutsceneCommandData(CutsceneCommandData from)
    {
        id = -1;
        commandName = from.commandName;

        parameters = new StringStringDictionary();
        foreach (var kvp in from.parameters)
        {
            parameters.Add(kvp.Key, kvp.Value);
        }

    }

    public bool HasParam(string key) => parameters.ContainsKey(key); 
    public string GetParam(string key) => parameters[key];
    public bool GetBoolParam(string key) => bool.Parse(parameters[key]);
    public int GetIntParam(string key) => int.Parse(parameters[key]);
    /// <summary>
    /// Floats are parsed with the invariant culture, so "1.5" reads the same under any device
    /// locale.
    /// </summary>
    public float GetFloatParam(string key) => float.Parse(parameters[key], CultureInfo.InvariantCulture);

    public string GetOptionalParam(string key, string defaultValue = "") => HasParam(key) ? parameters[key] : defaultValue;
    /// <summary>
    /// A key that is present but holds a malformed value still throws from the parse rather than
    /// falling back to the default.
    /// </summary>
    public bool GetOptionalBoolParam(string key, bool defaultValue = false) => HasParam(key) ? bool.Parse(parameters[key]) : defaultValue;
    public int GetOptionalIntParam(string key, int defaultValue = 0) => HasParam(key) ? int.Parse(parameters[key]) : defaultValue;
    public float GetOptionalFloatParam(string key, float defaultValue = 0f) => HasParam(key) ? float.Parse(parameters[key], CultureInfo.InvariantCulture) : defaultValue;
    
    public void AddParam(string key, string value) => parameters.Add(key, value);
    public void AddParam(string key, object value) => parameters.Add(key, value.ToString());
    public void RemoveParam(string key) => parameters.Remove(key);

    public override string ToString()
    {
        string str = "(" + id + ") " + commandName + " : ";
        foreach (var kvp in parameters)
        {
            // Newlines are removed from values so the text stays on one line, for example "(3)
            // CutsceneWait :  k:Duration v:2".
            str += " k:" + kvp.Key + " v:" + kvp.Value.Replace("\n", string.Empty);
        }
        return str;
    }

    public List<int> GetRequirementList()
    {
        // The stored list itself is returned, so a caller's changes modify this command's
        // requirements.
        return requirements;
    }
}
