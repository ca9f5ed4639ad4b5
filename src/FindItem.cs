using com.calnero.core.objective;

/// <summary>
/// Task type FindItem (TaskType.FindItem): the map marks the item named by parameter
/// ItemParameterName, and the task is done by paying its star price.
/// </summary>
public class FindItem : Task
{
    public const string ItemParameterName = "ItemId";
}
