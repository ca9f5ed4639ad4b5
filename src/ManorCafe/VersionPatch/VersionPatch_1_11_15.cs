/*
 * Loads the saved "Unlock" data, removes the value 58 from its Area list if that list exists, and
 * syncs the data back.
 */
using System;
using System.Collections;
using FluxCore.DataGenerator;
using FluxPayment;
using Zenject;

namespace ManorCafe.VersionPatch
{
	public class VersionPatch_1_11_15: VersionPatchBase
	{
		private readonly Version _version = new Version("1.11.15");
		public override Version PatchVersion => _version;

		[Inject]
		private VersionUpdater _versionUpdater;

		public override IEnumerator UpdateRoutine(Action success)
		{
			try
			{
				var unlockData = _versionUpdater.GetData<FluxUnlockData>("Unlock");
				if (unlockData.Area != null)
				{
					unlockData.Area.Remove(58);
				}

				_versionUpdater.SyncData("Unlock", unlockData);

				LogManager.sendLogEvent("VersionUpdater.VersionPatch_1_11_15 success");
			}
			catch (Exception e)
			{

				LogManager.sendLogErrorEvent("VersionUpdater.VersionPatch_1_11_15: " + e.Message);
				// Leaving here skips the success callback, so a failed patch is not marked
				// complete.
				yield break;
			}


			success();
		}
	}
}
