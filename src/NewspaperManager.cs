using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using FluxCore.Social;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

/// <summary>
/// Keeps the player's mailbox of newspapers. Newspapers given by the game (release news, support
/// rewards) are saved until removed; those of cutscenes are added again when the cutscenes replay
/// at startup, so they are not saved. Newspapers sent by support arrive as newspaper messages and
/// move from the message box into the mailbox.
/// </summary>
public class NewspaperManager : ZenjectBaseManager<NewspaperManager>, IMessageSubscriber
{
    private const string CollectionPath = "Newspapers";
    private const string MailboxKey = "NewspaperManager.Mailbox";

    public readonly List<Newspaper> MailboxNewspapers = new List<Newspaper>();

    public event Action<Newspaper> NewspaperArrived;

    [Inject] private MessageManager _messageManager;

    private NewspaperCollection _collection;
    private readonly List<NewspaperData> _savedNewspapers = new List<NewspaperData>();

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _messageManager.IsReady();
    }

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
        MessageArrived(_messageManager.GetMessages(FluxMessageType.Request));
        _messageManager.AddDelegate(this);
        yield break;
    }

    public override void Dispose()
    {
        if (_messageManager != null)
        {
            _messageManager.RemoveDelegate(this);
        }

        base.Dispose();
    }

    /// <summary>
    /// Each newspaper message becomes a newspaper of the content with that id, with the layout and
    /// rewards the sender chose; the message is then removed.
    /// </summary>
    public void MessageArrived(List<FluxMessageInfo> messageList)
    {
        foreach (var info in messageList.Where(m => m.MessageType == FluxMessageType.Request).ToList())
        {
            var message = info.Message as FluxNewspaperMessage;
            if (message == null || message.FluxNewspaperData == null)
            {
                continue;
            }

            var content = GetNewspaperData(message.FluxNewspaperData.Id);
            var data = new NewspaperData
            {
                Id = message.FluxNewspaperData.Id,
                NewspaperLayout = (NewspaperLayout)message.FluxNewspaperData.NewspaperLayout,
                Title = content != null ? content.Title : string.Empty,
                Text = content != null ? content.Text : string.Empty,
                SpriteName = content != null ? content.SpriteName : string.Empty,
                Rewards = message.FluxNewspaperData.Rewards ?? new List<com.calnero.managers.exchangeManager.ExchangeData>()
            };
            AddNewspaperToMailbox(CreateNewspaperFromData(data));
            _messageManager.RemoveMessage(info, true);
        }
    }

    public void MessageSent(FluxMessageBase message, string toFriend, FluxMessageType messageType)
    {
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
