// Stand-in for the analytics service: no analytics server is reached here, so each event is printed.
using System.Collections.Generic;
using UnityEngine;

public class LANRIDORFlurry : MonoBehaviour
{
	static LANRIDORFlurry _instance;
	Dictionary<string, float> begun = new Dictionary<string, float>();

	public static LANRIDORFlurry Instance
	{
		get
		{
			if (_instance == null) _instance = FindObjectOfType<LANRIDORFlurry>();
			return _instance;
		}
	}

	public void pSetEventStr(string eventName) { Debug.Log("Analytics event: " + eventName); }

	public void pBeginTimedEvent(string eventName)
	{
		begun[eventName] = Engine.realClock;
		Debug.Log("Analytics timed event begins: " + eventName);
	}

	public void pEndTimedEvent(string eventName)
	{
		Debug.Log("Analytics timed event ends: " + eventName + " after " + (Engine.realClock - begun[eventName]).ToString("0.0") + " s");
	}
}
