/*
 * Strips the characters '/', '+' and '=' from the UpdateHistory keys and LastDevice of the saved
 * "Common" data, and from the PlayerPrefs entry "DeviceUniqueIdentifier". Each value is rewritten
 * only when it contains at least one of those characters. PlayerPrefs is saved at once when its
 * entry changes, and the Common data is synced afterwards. Any exception is logged with extra
 * details from the exception, and the success callback is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore.DataGenerator;
using FluxPayment;
using UnityEngine;
using Zenject;

namespace ManorCafe.VersionPatch
{
	public class VersionPatch_1_25_3: VersionPatchBase
	{
		
		[Inject]
		private VersionUpdater _versionUpdater;
		
		private readonly Version _version = new Version("1.25.3");
		private const string PrefDeviceUniqueIdentifier = "DeviceUniqueIdentifier";
		
		public override Version PatchVersion => _version;

		public override IEnumerator UpdateRoutine(Action success)
		{ 
			try
			{
				var commonData = _versionUpdater.GetData<FluxCommonData>("Common");

				// Keys are collected first because the dictionary cannot be changed while it is
				// being enumerated.
				var oldFormatHistories = new List<string>();
				foreach(var kvp in commonData.UpdateHistory)
				{
					if (IsOldFormat(kvp.Key))
					{
						oldFormatHistories.Add(kvp.Key);
					}
				}

				foreach(var history in oldFormatHistories)
				{
					// If two old keys reduce to the same new key, the one processed later
					// overwrites the earlier value. For example, "a+b" and "a/b" both become "ab".
					commonData.UpdateHistory[GetNewFormat(history)] = commonData.UpdateHistory[history];
					commonData.UpdateHistory.Remove(history);
				}

				if (!string.IsNullOrEmpty(commonData.LastDevice) && IsOldFormat(commonData.LastDevice))
				{
					commonData.LastDevice = GetNewFormat(commonData.LastDevice);
				}
				
				if(PlayerPrefs.HasKey (PrefDeviceUniqueIdentifier))
				{
					string oldUniqueIdentifier = PlayerPrefs.GetString (PrefDeviceUniqueIdentifier);
					if (!string.IsNullOrEmpty(oldUniqueIdentifier) && IsOldFormat(oldUniqueIdentifier))
					{
						string identifier = GetNewFormat(oldUniqueIdentifier);
						PlayerPrefs.SetString (PrefDeviceUniqueIdentifier, identifier);
						PlayerPrefs.Save();
					}
				}

				_versionUpdater.SyncData("Common", commonData);

				LogManager.sendLogEvent("VersionUpdater.VersionPatch_1_25_3 success");
			}
			catch(Exception e)
			{
				var message = "VersionUpdater.VersionPatch_1_25_3 got exception.";
				var extra = e.GetExtra();
				LogManager.sendLogErrorEvent(message, extra: extra);

				yield break;
			}


			success();
		}

		private bool IsOldFormat(string key)
		{		
			return key.Contains("/") || key.Contains("+") || key.Contains("=");
		}

		private string GetNewFormat(string key)
		{
			return key.Replace("=", string.Empty).Replace("+", string.Empty).Replace("/", string.Empty);
		}
	}
}
