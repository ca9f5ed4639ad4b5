using System;
using System.Collections.Generic;

/// <summary>
/// Exception details for logs.
/// </summary>
public static class ExceptionExtensions
{
    /// <summary>
    /// The exception's type, message and stack trace (and those of its inner exception), as log
    /// extras.
    /// </summary>
    public static Dictionary<string, object> GetExtra(this Exception exception)
    {
        var extra = new Dictionary<string, object>
        {
            { "exception", exception.GetType().FullName },
            { "message", exception.Message },
            { "stacktrace", exception.StackTrace }
        };
        if (exception.InnerException != null)
        {
            extra["inner"] = exception.InnerException.GetExtra();
        }
        return extra;
    }
}
