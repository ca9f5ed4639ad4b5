/*
 * Wraps one NewspaperData item. The constructor loads the picture once, and the remaining
 * properties read straight through to the data.
 */
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using UnityEngine;

/// <summary>
/// A newspaper in the player's mailbox, made from its data with the picture loaded.
/// </summary>
public class Newspaper
{
    public const string SpriteFolder = "Textures/Newspapers/";

    public NewspaperData Data { get; private set; }
    public Sprite Sprite { get; private set; }

    public Newspaper(NewspaperData data)
    {
        Data = data;
        // With an empty or null sprite name no load is tried and Sprite stays null. Otherwise the
        // path is the folder plus the name, and Resources.Load gives null if nothing is found
        // there.
        if (!string.IsNullOrEmpty(data.SpriteName))
        {
            Sprite = Resources.Load<Sprite>(SpriteFolder + data.SpriteName);
        }
    }

    public int Id
    {
        get { return Data.Id; }
    }

    public NewspaperLayout Layout
    {
        get { return Data.NewspaperLayout; }
    }

    public string Title
    {
        get { return Data.Title; }
    }

    public string Text
    {
        get { return Data.Text; }
    }

    public List<ExchangeData> Rewards
    {
        get { return Data.Rewards; }
    }
}
