/*
 * Puts a newspaper in the mailbox. It is built from the data entry whose id is typed in
 * NewspaperDataId (default 0).
 */
using Zenject;
using com.calnero.managers.cheatManager;
using com.calnero.managers.exchangeManager;

public class CheatNewspaper : BaseCheat
{
    [Inject] private NewspaperManager _newspaperManager;

    public override void Prepare()
    {
        CheatArgumentHelper.SetIntArgument(this, "NewspaperDataId", 0);
    }

    public override void ApplyCheat()
    {
        NewspaperData newspaperData = _newspaperManager.GetNewspaperData(CheatArgumentHelper.GetIntArgument(this, "NewspaperDataId").Value);
        // An entry with no rewards gets one MATERIAL exchange added, so the created newspaper
        // always carries at least one reward.
        if(newspaperData.Rewards.Count == 0)
        {
            newspaperData.Rewards.Add(new ExchangeData(ExchangeType.MATERIAL, 1, 500));
        }

        Newspaper newspaper = _newspaperManager.CreateNewspaperFromData(newspaperData);
        _newspaperManager.AddNewspaperToMailbox(newspaper);
    }
}
