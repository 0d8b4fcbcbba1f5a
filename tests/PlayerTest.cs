using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as a new run of the example: no saves yet, its output captured, and its scene
// opened through the player and started.
public abstract class PlayerTest
{
	protected StringWriter output = new StringWriter();

	protected PlayerTest()
	{
		PlayerPrefs.DeleteAll();
		Console.SetOut(output);
	}

	protected void Open(string scene)
	{
		Player.Load(scene);
		Player.Tap("");
	}

	protected static string TextOf(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
}
