/*
 * Sends app events to the Crashlytics log and keys, and sends selected actions and purchases to
 * Answers. The constructor subscribes to scene changes, Unity log messages and the connection
 * manager, which then calls the On* methods that set the Network or FluxNetwork key. Init must run
 * before CustomLog, because it builds the _logReasons table that maps action ids to names. Custom
 * actions and purchases share _tmpAttributes, which UpdateAttributes clears and refills from
 * whitelists on each call.
 */
using System;
using Core.Model;
using Firebase.Analytics;
using FluxCore;
using Fabric.Answers;
using Fabric.Crashlytics;
using System.Collections.Generic;
using System.Reflection;
using Core.Manager.Concrete;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Debug = UnityEngine.Debug;

public class CrashlyticsWrapper : ILogger, IConnectionSubscriber, IBaseConnectionSubscriber, ISubscriber
{
	/// <summary>
	/// Only these action ids are sent to Answers; every action still goes to the Crashlytics log.
	/// </summary>
	private readonly List<int>    _loggedActions          = new List<int> {100019, 100001, 100002, 100003};
	private readonly List<string> _loggedAttributes       = new List<string> {"itemId", "testGroup"};
	private readonly List<string> _loggedExtraAttributes  = new List<string> {"levelVersionCode", "appLang", "level", "coin", "star", "tryNumber", "movesLeft", "anyBoostersUsed", "extraMovesUsed"};
	/// <summary>
	/// A buffer reused for each Answers event, so its contents hold only until the next report.
	/// </summary>
	private readonly Dictionary<string, object> _tmpAttributes = new Dictionary<string, object>();
	

	private FluxManager _fluxManager;
	private ConnectionManager _connectionManager;
	private Dictionary<int, string> _logReasons;

	private string _tmpReason;
	private object _tmpReasonItemId;
	

	public CrashlyticsWrapper(FluxManager fluxManager, ConnectionManager connectionManager)
	{
		_fluxManager = fluxManager;
		_connectionManager = connectionManager;
		Subscribe();
	}

	~CrashlyticsWrapper()
	{
		CancelSubscription();
	}

	public void Init()
	{
		// Names from three sources are merged by numeric code, and a code seen more than once
		// becomes "UNDEFINED". For example, if a flux code and a gos code both equal 5, entry 5
		// becomes "UNDEFINED", and it stays so if a later source also has 5.
		_logReasons = new Dictionary<int, string>();

		foreach (var fluxReasonCode in LogCommonCodes.FluxReasonCodes)
		{
			if (_logReasons.ContainsKey(fluxReasonCode.Value))
				_logReasons[fluxReasonCode.Value] = "UNDEFINED";
			else
				_logReasons.Add(fluxReasonCode.Value, fluxReasonCode.Key.ToString());
		}

		foreach (var gosReasonCode in LogCommonCodes.GosReasonCodes)
		{
			if (_logReasons.ContainsKey(gosReasonCode.Value))
				_logReasons[gosReasonCode.Value] = "UNDEFINED";
			else
				_logReasons.Add(gosReasonCode.Value, gosReasonCode.Key.ToString());
		}

		var type = typeof(LogConstants);
		// GetValue(null) reads each public field as a static field, and Convert.ToInt32 needs a
		// numeric value; the field's name becomes the reason text.
		var fieldList = new List<FieldInfo>(type.GetFields());
		foreach (var fieldInfo in fieldList)
		{
			var d = Convert.ToInt32(fieldInfo.GetValue(null));
			var n = fieldInfo.Name;
			if (_logReasons.ContainsKey(d))
				_logReasons[d] = "UNDEFINED";
			else
				_logReasons.Add(d, n);
		}
	}

	private void SceneManagerOnActiveSceneChanged(Scene oldScene, Scene newScene)
	{
		SetKeyValue("Scene", newScene.name);
	}
	#region Debug
	
	public void CustomDevLog(DevLogEntry logEntry, bool isDebugModeEnabled)
	{
		if (!isDebugModeEnabled)
		{
			Log(FluxUtils.stringArrayToString("DevLog | [", logEntry.level, "] [", logEntry.file, "] ", logEntry.message));
		}
	}
	#endregion

	#region Payment

	public void PaymentLog(string transactionId, string productID, double price, string currencyCode, Dictionary<string, object> data = null)
	{
		// Purchases are reported only on the production platform. IsRealUser() is passed as
		// LogPurchase's success argument, so staff purchases are still sent.
		if (IsRealApp())
		{
			UpdateAttributes(data);
			Answers.LogPurchase((decimal) price, currencyCode, IsRealUser(), null, null, productID, _tmpAttributes);
		}
	}
	#endregion

	#region Report
	public void CustomLog(int actionId, Dictionary<string, object> data = null)
	{
		// An unknown action id falls back to its number as text, so 123456 is logged as "123456".
		if (!_logReasons.TryGetValue(actionId, out _tmpReason))
			_tmpReason = actionId.ToString();

		if (data == null || !data.TryGetValue("itemId", out _tmpReasonItemId))
			_tmpReasonItemId = null;
		
		Log(FluxUtils.stringArrayToString("Action | ", _tmpReason, " -> ", _tmpReasonItemId));

		// Answers gets the event only on production, for non-staff users, and for ids in
		// _loggedActions.
		if (IsRealAppAndUser() && _loggedActions.Contains(actionId))
		{
			UpdateAttributes(data);
			Answers.LogCustom(_tmpReason, _tmpAttributes);
		}
	}
	#endregion

	private void UpdateAttributes(Dictionary<string, object> attributes)
	{
		_tmpAttributes.Clear();
		
		// Null or empty input leaves the buffer empty, so the event is sent with no attributes.
		if (attributes == null || attributes.Count == 0)
			return;

		foreach (var key in _loggedAttributes)
		{
			if (attributes.ContainsKey(key))
				AddAttributeFormatted(key, attributes[key]);
		}

		if (attributes.ContainsKey("extra"))
		{
			// A nested "extra" entry adds only its whitelisted keys, and only when it casts to
			// Dictionary<string, object>.
			var tmp = attributes["extra"] as Dictionary<string, object>;

			if (tmp != null)
			{
				foreach (var key in _loggedExtraAttributes)
				{
					if (tmp.ContainsKey(key))
						AddAttributeFormatted(key, tmp[key]);
				}
			}
		}
	}

	private void AddAttributeFormatted(string key, object value)
	{
		// Booleans are stored as "True" or "False"; null and all other values are stored as given.
		// The two key whitelists share no names, and the buffer is cleared first, so Add meets no
		// duplicate keys.
		if (value == null)
			_tmpAttributes.Add(key, null);
		else if (value as bool? != null)
			_tmpAttributes.Add(key, value.ToString());
		else
			_tmpAttributes.Add(key, value);
	}
	
	private bool IsRealApp()
	{
		return _fluxManager.developmentPlatform == DevelopmentPlatform.PRODUCTION;
	}

	private bool IsRealUser()
	{
		return !_fluxManager.IsStaff();
	}

	private bool IsRealAppAndUser()
	{
		return IsRealApp() && IsRealUser();
	}
	
	private void Log(string log)
	{
		Crashlytics.Log(log);
	}

	private void SetKeyValue(string key, string value)
	{
		Crashlytics.SetKeyValue(key, value);
	}
	
	private void ApplicationOnLogMessageReceived(string logString, string stackTrace, LogType type)
	{
		// Exceptions are skipped here; every other Unity log type is copied into the Crashlytics
		// log with its type tag.
		if (type != LogType.Exception)
			Log(FluxUtils.stringArrayToString("AppLog | [", type.ToString(), "] ", logString));
	}
	
	
	public void Subscribe()
	{
		// The key is set here once, because activeSceneChanged fires only on later changes.
		SetKeyValue("Scene", SceneManager.GetActiveScene().name);
		SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
		Application.logMessageReceived += this.ApplicationOnLogMessageReceived;
		_connectionManager.AddDelegate(this, 0f);
	}

	public void CancelSubscription()
	{
		SceneManager.activeSceneChanged -= SceneManagerOnActiveSceneChanged;
		Application.logMessageReceived -= ApplicationOnLogMessageReceived;
		if (_connectionManager != null)
			_connectionManager.RemoveDelegate(this);
	}

	public void OnConnectionLoss()
	{
		// Each network callback overwrites the same key, so a crash report shows only the latest
		// state.
		SetKeyValue("Network", "ConnectionLoss");
	}

	public void OnConnectToLocal()
	{
		SetKeyValue("Network", "ConnectToLocal");
	}

	public void OnConnectToMobil()
	{
		SetKeyValue("Network", "ConnectToMobil");
	}

	public void LateConnectionLoss()
	{
		SetKeyValue("Network", "LateConnectionLoss");
	}
	
	public void OnFluxConnectionLoss()
	{
		SetKeyValue("FluxNetwork", "ConnectionLoss");
	}

	public void OnFluxConnectionRestored()
	{
		SetKeyValue("FluxNetwork", "ConnectionRestored");
	}

	public void OnFluxInitConnectionFail()
	{
		SetKeyValue("FluxNetwork", "InitConnectionFail");
	}

	public void OnTokenExpire()
	{
		SetKeyValue("FluxNetwork", "TokenExpire");
	}

	public void OnBannedUser()
	{
		SetKeyValue("FluxNetwork", "BannedUser");
	}

	public void OnUnknownError()
	{
		SetKeyValue("FluxNetwork", "UnknownError");
	}
}
