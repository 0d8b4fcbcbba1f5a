// Stand-in for the ad service's start-up: with no ad network the load fails, so each listener that
// is still added hears false once, on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GBNHZinit
{
	static List<Action<bool>> listeners = new List<Action<bool>>();

	public static void AddOnLoadListener(Action<bool> listener)
	{
		listeners.Add(listener);
		Engine.Later(delegate { if (listeners.Remove(listener)) listener(false); });
	}

	public static void RemoveOnLoadListener(Action<bool> listener) { listeners.Remove(listener); }
}
