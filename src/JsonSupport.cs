using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// JSON reading and writing through Newtonsoft.Json, and JSON files kept under the player's data
/// folder (Application.persistentDataPath). Writing stops while EnableWrite is false (set when the
/// disk is full).
/// </summary>
public static class JsonSupport
{
    public static bool EnableWrite = true;

    public static T LoadFromString<T>(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return default(T);
        }
        return JsonConvert.DeserializeObject<T>(json);
    }

    public static string Serialize(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    public static string PersistentPath(string path)
    {
        return Path.Combine(Application.persistentDataPath, path + ".json");
    }

    /// <summary>
    /// Reads the file saved under path; a missing file gives default(T).
    /// </summary>
    public static T LoadFromPersistent<T>(string path)
    {
        var file = PersistentPath(path);
        if (!File.Exists(file))
        {
            return default(T);
        }
        return LoadFromString<T>(File.ReadAllText(file));
    }

    /// <summary>
    /// Writes value to the file under path (written whole, then moved into place); returns false
    /// when writing is disabled.
    /// </summary>
    public static bool SaveToPersistent(string path, object value)
    {
        if (!EnableWrite)
        {
            return false;
        }
        var file = PersistentPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        var temp = file + ".tmp";
        File.WriteAllText(temp, Serialize(value));
        if (File.Exists(file))
        {
            File.Delete(file);
        }
        File.Move(temp, file);
        return true;
    }
}
