/*
 * Frees memory on demand by unloading unreferenced Unity assets and then forcing a .NET garbage
 * collection.
 */
using UnityEngine;
using System;
using com.calnero.managers.cheatManager;

public class CheatGarbageCollect : BaseCheat
{
	public override void ApplyCheat()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	public override void Prepare()
	{
	}
}
