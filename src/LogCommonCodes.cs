using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Reason ids by name: the framework's (FluxLogReason) and the game services' own.
/// </summary>
public static class LogCommonCodes
{
    public static readonly Dictionary<string, int> FluxReasonCodes = typeof(FluxLogReason)
        .GetFields(BindingFlags.Public | BindingFlags.Static)
        .Where(f => f.IsLiteral && f.FieldType == typeof(int))
        .ToDictionary(f => f.Name, f => (int) f.GetValue(null));

    public static readonly Dictionary<string, int> GosReasonCodes = new Dictionary<string, int>
    {
        { "PaymentReward", PaymentHandler.PaymentRewardLogId }
    };
}
