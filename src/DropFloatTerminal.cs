/*
 * Registers this object in DropFloatController.Terminals under its Type on Start, and removes it
 * on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class DropFloatTerminal : MonoBehaviour {

	public DropFloatTerminalType Type;

    void Start()
    {
		DropFloatController.Terminals.Add(Type, this);
	}

    private void OnDestroy()
    {
		DropFloatController.Terminals.Remove(Type);
	}
}
