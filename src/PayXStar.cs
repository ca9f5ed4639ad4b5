using com.calnero.core.objective;

/// <summary>
/// Task type PayXStar (TaskType.SPEND_STARS): done by paying its star price.
/// </summary>
public class PayXStar : Task
{
}
