/*
 * Typed value holders for cheat arguments, each identified by its Key. The int and float values
 * are nullable, so they can be left unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CheatArgumentBool : CheatArgumentBase
{
	public bool Value;
}

public class CheatArgumentButton : CheatArgumentBase
{
	public Action Callback;
}


public class CheatArgumentDropdown : CheatArgumentBase
{
	public List<string> Options;
	public int Selected;
	public int Default;

	/// <summary>
	/// A negative Selected means no choice and yields null; otherwise it indexes Options directly.
	/// </summary>
	public string GetSelected() { return Selected >= 0 ? Options[Selected] : null; }
}

public class CheatArgumentFloat : CheatArgumentBase
{
    public float? Value;
}

public class CheatArgumentInfo : CheatArgumentBase
{
	public string Value;
}

public class CheatArgumentInt : CheatArgumentBase
{
	public int? Value;
}

public class CheatArgumentString : CheatArgumentBase
{
	public string Value;
}

public abstract class CheatArgumentBase
{
	public string Key;

	public event Action OnChange;
}
