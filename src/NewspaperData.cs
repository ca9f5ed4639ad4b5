using System;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using FluxCore.Social;

/// <summary>
/// A newspaper as the content defines it: layout, localization keys of its title and text, its
/// picture and the rewards it hands out.
/// </summary>
[Serializable]
public class NewspaperData
{
    public int Id;
    public NewspaperLayout NewspaperLayout;
    public string Title;
    public string Text;
    public string SpriteName;
    public List<ExchangeData> Rewards = new List<ExchangeData>();

    /// <summary>
    /// The message that carries this newspaper to another player.
    /// </summary>
    public FluxNewspaperMessage ToFluxNewspaperMessage()
    {
        return new FluxNewspaperMessage(new FluxNewspaperData
        {
            Id = Id,
            NewspaperLayout = (int)NewspaperLayout,
            Rewards = new List<ExchangeData>(Rewards)
        });
    }
}
