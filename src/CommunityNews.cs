using System;
using UnityEngine;

/// <summary>
/// A piece of news from the game's community page: localization keys of its title and text, its
/// icon, the link it opens, the newspaper its popup shows, and the days it is shown (UTC,
/// yyyy-MM-dd; empty for no limit).
/// </summary>
[Serializable]
public class CommunityNews
{
    public const string SpriteFolder = "Textures/CommunityNews/";

    public int Id;
    public string Title;
    public string Text;
    public string Url;
    public string SpriteName;
    public int NewspaperId;
    public string StartDate;
    public string EndDate;

    [NonSerialized] public NewspaperData NewspaperData;

    private Sprite _sprite;

    public Sprite Sprite
    {
        get
        {
            if (_sprite == null && !string.IsNullOrEmpty(SpriteName))
            {
                _sprite = Resources.Load<Sprite>(SpriteFolder + SpriteName);
            }

            return _sprite;
        }
    }

    public bool IsShownAt(DateTime time)
    {
        return (string.IsNullOrEmpty(StartDate) || time >= DateTime.Parse(StartDate)) &&
               (string.IsNullOrEmpty(EndDate) || time < DateTime.Parse(EndDate).AddDays(1));
    }
}
