/*
 * Holds one task command's id, type, requirement ids and string parameters. Parameters live in
 * paramDict, which AddParam creates on first use. UpdateData sets commandName from the type and
 * copies paramDict into parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskCommandData
{
    public int id;
    public string commandName;
    public Type commandType;
    public Dictionary<string, string> paramDict;
    public List<int> requirements = new List<int>();

    public Dictionary<string, string> parameters = new Dictionary<string, string>();

    public string GetParam(string key)
    {
        if(paramDict==null) return null;
        // Returns null when there are no parameters at all; a missing key throws, so call HasParam
        // first.
        return paramDict[key];
    }
    
    public bool HasParam(string key)
    {
        if(paramDict==null) return false;
        return paramDict.ContainsKey(key);
    }

    internal void UpdateData()
    {
        commandName = commandType.ToString();

        if (paramDict != null)
        {
            foreach (var keyValuePair in paramDict)
            {
                // Add throws if parameters already holds the key, e.g. on a second UpdateData
                // call.
                parameters.Add(keyValuePair.Key, keyValuePair.Value);
            }
        }
    }

    public string AddParam(string key, string value)
    {
        if (paramDict == null)
        {
            paramDict = new Dictionary<string, string>();
        }

        // Overwrites an existing key and returns the stored value.
        return paramDict[key] = value;
    }

    public string ToString()
    {
        string text = commandType.ToString()+" : ";
        if (paramDict == null) return text;
        foreach (var keyValuePair in paramDict)
        {
            text += " k:" + keyValuePair.Key + " v:" + keyValuePair.Value;
        }

        return text;

    }

}
