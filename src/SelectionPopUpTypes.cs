/// <summary>
/// What a vendor link does with two progress copies: merge them into one account, switch to the
/// other account, or keep the two apart (merge split).
/// </summary>
public enum SelectionPopUpTypes
{
    Merge,
    Switch,
    MergeSplit
}
