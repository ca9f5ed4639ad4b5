/*
 * Every entry, whatever its kind, is built into one text line by Write. That line goes to the
 * Unity console at a level chosen by its kind, and to the backend when FluxManager is active and
 * connected. The static send*Event methods cover info, warning, error and fatal events. The
 * instance methods log actions, states and diffs. Only logAction merges its dictionaries, adds a
 * default "extra" entry and passes the data on to the injected loggers. It shares the _loggers
 * list and the _loggersStarted flag across calls.
 */
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using FluxCore.Collections;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's analytics and event log: actions, states and value changes (by reason id) and
/// info/warning/error/fatal events. Each entry goes to the console and, while the backend is
/// connected, to the backend's log; actions also go to the bound ILogger sinks
/// (each started with Init before its first action).
/// </summary>
public class LogManager : SingletonComponent<LogManager>
{
    /// <summary>
    /// Optional injection, so this stays null when no ILogger is bound; logAction checks for that
    /// before using it.
    /// </summary>
    [Zenject.InjectOptional] private List<Core.Manager.Concrete.ILogger> _loggers;
    /// <summary>
    /// Set before the Init calls run, so Init is attempted at most once per LogManager instance.
    /// </summary>
    private bool _loggersStarted;

    /// <summary>
    /// className and methodName become a "Class.method" prefix in the line; methodName is shown
    /// only when className is given.
    /// </summary>
    public static void sendLogEvent(string message, LogPriority tags = LogPriority.Info, string className = null, string methodName = null, Dictionary<string, object> extra = null)
    {
        Write("INFO", message, tags, className, methodName, extra);
    }

    public static void sendLogWarningEvent(string message, LogPriority tags = LogPriority.normal, string tag = null, string method = null, Dictionary<string, object> extra = null)
    {
        Write("WARNING", message, tags, tag, method, extra);
    }

    public static void sendLogErrorEvent(string message, LogPriority tags = LogPriority.Error, string className = null, string methodName = null, Dictionary<string, object> extra = null, int errorCode = 0)
    {
        // An errorCode of 0 means no code and leaves extra as passed.
        if (errorCode != 0)
        {
            // Copies extra before adding the code, so the caller's dictionary is not changed.
            extra = new Dictionary<string, object>(extra ?? new Dictionary<string, object>()) { { "errorCode", errorCode } };
        }
        Write("ERROR", message, tags, className, methodName, extra);
    }

    public static void sendLogFatalEvent(string message, LogPriority tags = LogPriority.Critical, string className = null, string methodName = null, Dictionary<string, object> payload = null)
    {
        Write("FATAL", message, tags, className, methodName, payload);
    }

    /// <summary>
    /// A player action with its reason id and value (a number or an item id).
    /// </summary>
    public void logAction(int actionId, object value = null, Dictionary<string, object> attributes = null, Dictionary<string, object> extras = null,
        int gwcResourceEntityID = 0, string tag = "", LogPriority priority = LogPriority.normal)
    {
        // Keys in extras override the same keys in attributes.
        var data = Merge(attributes, extras);
        // Only a missing "extra" key adds the detailed default, so a caller's own "extra" is kept.
        if (data == null || !data.ContainsKey("extra"))
        {
            data = Merge(data, new Dictionary<string, object> { { "extra", LogExtraHandler.LogExtraDetailed.ToDictionary() } });
        }
        // For action 200003 with no value, resource 5 and tag "x", the message is "200003 value=0
        // resource=5 tag=x".
        Write("ACTION", actionId + " value=" + (value ?? 0) + Resource(gwcResourceEntityID, tag), priority, null, null, data);
        if (_loggers != null)
        {
            if (!_loggersStarted)
            {
                _loggersStarted = true;
                // Loggers are started lazily here, on the first action, and not when the component
                // is created.
                _loggers.ForEach(logger => logger.Init());
            }
            foreach (var logger in _loggers)
            {
                // Every logger receives the same merged dictionary instance.
                logger.CustomLog(actionId, data);
            }
        }
    }

    /// <summary>
    /// A state the game entered (e.g. a scene ready), by id.
    /// </summary>
    public void logState(int stateId, Dictionary<string, object> attributes = null, int gwcResourceEntityID = 0, string tag = "", LogPriority priority = LogPriority.normal)
    {
        // Unlike logAction, no default "extra" is added and the ILogger sinks are not called.
        Write("STATE", stateId + Resource(gwcResourceEntityID, tag), priority, null, null, attributes);
    }

    /// <summary>
    /// A change of an amount: by how much (diff) and to what total, with the player's level.
    /// </summary>
    public void logDiff(int reasonId, int diffType, long diff, long total, int level, int reasonItemId = 0)
    {
        // For reason 7, type 1, diff -50, total 150, level 3 and no item, the message is "7 type=1
        // diff=-50 total=150 level=3 item=0".
        Write("DIFF", reasonId + " type=" + diffType + " diff=" + diff + " total=" + total + " level=" + level + " item=" + reasonItemId,
            LogPriority.normal, null, null, null);
    }

    private static string Resource(int gwcResourceEntityID, string tag)
    {
        // A resource id of 0 and an empty tag each add nothing, so both unset give an empty
        // string.
        return (gwcResourceEntityID != 0 ? " resource=" + gwcResourceEntityID : string.Empty)
            + (string.IsNullOrEmpty(tag) ? string.Empty : " tag=" + tag);
    }

    /// <summary>
    /// When one side is null the other is returned as is, not copied; otherwise the result is a new
    /// dictionary.
    /// </summary>
    private static Dictionary<string, object> Merge(Dictionary<string, object> first, Dictionary<string, object> second)
    {
        if (second == null) return first;
        if (first == null) return second;
        var merged = new Dictionary<string, object>(first);
        foreach (var pair in second)
        {
            merged[pair.Key] = pair.Value;
        }
        return merged;
    }

    /// <summary>
    /// If JSON serialization throws a JsonException, the entry falls back to "{key=value, ...}"
    /// built with each value's ToString.
    /// </summary>
    private static string Format(Dictionary<string, object> extra)
    {
        try
        {
            return JsonConvert.SerializeObject(extra);
        }
        catch (JsonException)
        {
            return "{" + string.Join(", ", extra.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }

    private static void Write(string kind, string message, LogPriority priority, string className, string methodName, Dictionary<string, object> extra)
    {
        // An error with class and method gives, for example, "[ERROR][Error] Shop.Buy failed
        // {"errorCode":3}". An empty or null extra adds no trailing part.
        string line = "[" + kind + "][" + priority + "]"
            + (string.IsNullOrEmpty(className) ? string.Empty : " " + className + (string.IsNullOrEmpty(methodName) ? string.Empty : "." + methodName))
            + " " + message
            + (extra == null || extra.Count == 0 ? string.Empty : " " + Format(extra));
        // ERROR and FATAL go to LogError, WARNING to LogWarning, and every other kind to Log.
        if (kind == "ERROR" || kind == "FATAL")
        {
            Debug.LogError(line);
        }
        else if (kind == "WARNING")
        {
            Debug.LogWarning(line);
        }
        else
        {
            Debug.Log(line);
        }
        // Checked first so FluxManager.Instance is read only while that manager is active.
        if (SingletonComponent<FluxManager>.IsManagerActive())
        {
            var client = FluxManager.Instance.client;
            if (client.IsConnected)
            {
                client.Send(server => { server.Log(client.appuid, line); return true; }, null, null);
            }
        }
    }
}
