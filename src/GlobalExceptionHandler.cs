/*
 * Reports every logged exception as a fatal log event and, for a random share of sessions or for
 * staff, shows an exception popup. The share is a percentage read from PlayerPrefs in Awake, then
 * replaced by the remote setting once FluxManager is ready and stored for the next launch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using Zenject;

public class GlobalExceptionHandler : MonoBehaviour
{
    private const string PlayerPrefKey = "ErrorPopupShowRatio";
    
    private const string FluxKey = "errorShowRatio";
    private const string DefaultRatioStr = "20";
    private const int DefaultRatio = 20;
    
    [Inject] private FluxManager _fluxManager;
    
    private bool _showErrorPopup;
    
    private void Awake () 
    {
        Application.logMessageReceived += HandleException;
        // Range(0, 100) yields 0..99, so a ratio of 20 gives a 20% chance, 0 never and 100 always.
        _showErrorPopup = UnityEngine.Random.Range(0, 100) < PlayerPrefs.GetInt(PlayerPrefKey, DefaultRatio);
    }

    private IEnumerator Start()
    {
        yield return new WaitUntil(_fluxManager.IsReady);
        var setting = _fluxManager.getSettings(FluxKey, DefaultRatioStr);
        int value;
        // An empty or non-numeric setting keeps the ratio and decision from Awake.
        if (!string.IsNullOrEmpty(setting) && int.TryParse(setting, out value))
        {
            _showErrorPopup = UnityEngine.Random.Range(0, 100) < value;
            PlayerPrefs.SetInt(PlayerPrefKey, value);
            PlayerPrefs.Save();
        }
    }

    private void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            LogManager.sendLogFatalEvent(condition, tags:LogPriority.P4, className:"GlobalExceptionHandler", methodName:"HandleException", payload: new Dictionary<string, object>{{"stacktrace", stackTrace}});

            // Staff always get the popup, with its staff mode turned on.
            var isStaff = _fluxManager != null && _fluxManager.IsStaff();
            if (_showErrorPopup || isStaff)
            {
                var exceptionPopupRsc = Resources.Load<ExceptionPopup>("StaticPopups/ExceptionPopup");
                var popupInstance = Instantiate(exceptionPopupRsc);
                popupInstance.SetError(condition, stackTrace);
                if (isStaff)
                {
                    popupInstance.SetStaff();
                }
            }
        }
    }
}
