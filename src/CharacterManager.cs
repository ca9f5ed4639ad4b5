/*
 * Creates character instances from prefabs in Resources, caching each loaded prefab by prefab name
 * and tracking live instances by character name. An instance leaves the tracking dictionary only
 * when CharacterDestroyed is called for it, so its name stays taken until then. Hide and show
 * requests are keyed through _hideKeys, and characters created while it is not open start hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterManager
{
    /// <summary>
    /// Prefab cache keyed by prefab name; each prefab is loaded once and kept.
    /// </summary>
    private Dictionary<string, Character> _loadedCharacters = new Dictionary<string, Character>();
    /// <summary>
    /// Live instances keyed by character name, which is also the GameObject name.
    /// </summary>
    private Dictionary<string, Character> _characters = new Dictionary<string, Character>();

    private KeyCounter _hideKeys = new KeyCounter();
    private KeyCounter _aiKeys = new KeyCounter();

    public const string MainCharacterName = "Meg";
    
    public Character CreateNewInstanceOfCharacter(string characterName)
    {
        if (_characters.ContainsKey(characterName))
        {
            // The entry is removed only once the character reports its destruction, so destroy
            // immediately to free the key before the Add in CreateCharacter.
            GameObject.DestroyImmediate(_characters[characterName].gameObject);
        }

        var character = CreateCharacter(characterName);
        // The fresh instance starts with its CharacterAI disabled.
        character.GetComponent<CharacterAI>().enabled = false;
        return character;
    }
    
    /// <summary>
    /// Returns any existing instance under this name without checking prefabName.
    /// </summary>
    public Character CreateOrGetCharacter(string characterName, string prefabName=null)
    {
        if (_characters.ContainsKey(characterName))
        {
            return _characters[characterName];
        }
        return CreateCharacter(characterName, prefabName);
    }

    /// <summary>
    /// prefabName defaults to characterName, so CreateCharacter("X") loads Characters/X. The Add
    /// below throws if the name is already tracked, which is why the other creation paths check or
    /// destroy first.
    /// </summary>
    public Character CreateCharacter(string characterName, string prefabName=null)
    {
        if (prefabName == null)
        {
            prefabName = characterName;
        }

        if (!_loadedCharacters.ContainsKey(prefabName))
        {
            _loadedCharacters.Add(prefabName, Resources.Load<Character>("Characters/" + prefabName));
        }

        Character character = GameObject.Instantiate(_loadedCharacters[prefabName]);
        character.name = characterName;

        _characters.Add(characterName, character);

        if (!_hideKeys.IsOpen())
        {
            character.Hide();
        }

        return character;
    }

    public void DestroyCharacter(string characterName)
    {
        if (_characters.ContainsKey(characterName))
        {
            Character character = _characters[characterName];
            // Destroy is deferred, so the entry remains until CharacterDestroyed removes it.
            GameObject.Destroy(character.gameObject);
        }
        else
        {
            Debug.LogError("CharacterManager:"+characterName + " is not found for destory.");
        }
    }

    public void DestroyAllCharactersImmediate()
    {
        // Works on a copy of the values so that entries removed during destruction do not disturb
        // the enumeration.
        var charList = _characters.Values.ToList();
        for (int i=charList.Count-1; i>=0; i--)
        {
            GameObject.DestroyImmediate(charList[i].gameObject);
        }
    }

    public void CharacterDestroyed(string name)
    {
        _characters.Remove(name);
    }

    /// <summary>
    /// Hides every current character and then records the key, which CreateCharacter also checks
    /// for new ones.
    /// </summary>
    public void HideCharacters(string key)
    {
        foreach (var character in _characters.Values)
        {
            character.Hide();
        }
        _hideKeys.AddLock(key);
    }

    public void ShowCharacters(string key)
    {
        // Characters are shown only if _hideKeys reports open after this key is removed; otherwise
        // they stay hidden.
        _hideKeys.RemoveLock(key);
        if (_hideKeys.IsOpen())
        {
            foreach (var character in _characters.Values)
            {
                character.Show();
            }
        }
    }
}
