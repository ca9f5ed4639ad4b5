using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps the player's mailbox of newspapers. Newspapers given by the game (release news, support
/// rewards) are saved until removed; those of cutscenes are added again when the cutscenes replay
/// at startup, so they are not saved.
/// </summary>
public class NewspaperManager : ZenjectBaseManager<NewspaperManager>
{
    private const string CollectionPath = "Newspapers";
    private const string MailboxKey = "NewspaperManager.Mailbox";

    public readonly List<Newspaper> MailboxNewspapers = new List<Newspaper>();

    public event Action<Newspaper> NewspaperArrived;

    private NewspaperCollection _collection;
    private readonly List<NewspaperData> _savedNewspapers = new List<NewspaperData>();

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<NewspaperCollection>(CollectionPath, collection => { _collection = collection; });
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        var saved = PlayerPrefs.GetString(MailboxKey, string.Empty);
        if (!string.IsNullOrEmpty(saved))
        {
            foreach (var data in JsonConvert.DeserializeObject<List<NewspaperData>>(saved))
            {
                _savedNewspapers.Add(data);
                MailboxNewspapers.Add(CreateNewspaperFromData(data));
            }
        }

        SetManagerReady();
        yield break;
    }

    public NewspaperData GetNewspaperData(int id)
    {
        return _collection != null ? _collection.GetById(id) : null;
    }

    public Newspaper CreateNewspaperFromData(NewspaperData data)
    {
        return new Newspaper(data);
    }

    /// <summary>
    /// Adds a newspaper that stays in the mailbox, across sessions, until removed.
    /// </summary>
    public void AddNewspaperToMailbox(Newspaper newspaper)
    {
        _savedNewspapers.Add(newspaper.Data);
        Save();
        Add(newspaper);
    }

    public void AddCutsceneNewspaperFromData(NewspaperData data)
    {
        Add(CreateNewspaperFromData(data));
    }

    public void RemoveNewspaper(Newspaper newspaper)
    {
        MailboxNewspapers.Remove(newspaper);
        if (_savedNewspapers.Remove(newspaper.Data))
        {
            Save();
        }
    }

    private void Add(Newspaper newspaper)
    {
        MailboxNewspapers.Add(newspaper);
        if (NewspaperArrived != null)
        {
            NewspaperArrived(newspaper);
        }
    }

    private void Save()
    {
        PlayerPrefs.SetString(MailboxKey, JsonConvert.SerializeObject(_savedNewspapers));
        PlayerPrefs.Save();
    }
}
