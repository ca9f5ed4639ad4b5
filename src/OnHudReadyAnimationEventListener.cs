/*
 * MonoBehaviour exposing a public OnHudReady method whose body is empty.
 */
using System;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public class OnHudReadyAnimationEventListener : MonoBehaviour
{
	public void OnHudReady()
	{
	}
}
