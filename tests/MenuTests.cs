/*
 * Opens the Menu scene and checks the saved defaults, the sound setting applied to the camera's
 * AudioListener, Start's load of the Game scene, and Player.Main reading taps until a quit.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : PlayerTest
{
	[Fact]
	public void OpeningSavesDefaultsAndSoundFollowsTheSave()
	{
		Open("Menu");
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		Assert.Equal(0, PlayerPrefs.GetInt("scores"));
		Assert.True(GameObject.Find("Main Camera").GetComponent<AudioListener>().enabled);
		PlayerPrefs.SetInt("sound", 0);
		Open("Menu");
		Assert.False(GameObject.Find("Main Camera").GetComponent<AudioListener>().enabled);
	}

	[Fact]
	public void StartLoadsTheGameWithTimeRunning()
	{
		Open("Menu");
		// Time is frozen first, so the last assert shows that starting restores timeScale 1.
		Time.timeScale = 0;
		Player.Tap("Menu.btnStart");
		Assert.NotNull(GameObject.Find("GameManager"));
		Assert.Null(GameObject.Find("Menu"));
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("Analytics event: Tap Play Game", output.ToString());
	}

	[Fact]
	public void TapsAreReadUntilQuit()
	{
		// The last line comes after btnQuit, so its absence from the output shows that Main
		// stopped reading at the quit.
		Console.SetIn(new StringReader("popupMainMenu.SetActive false\nshow\nNo.Such\nMenu.OpenGameURL https://example.com\nMenu.btnQuit\nMenu.OpenGameURL https://after.quit\n"));
		Player.Main(new string[0]);
		string text = output.ToString();
		Assert.Contains("popupMainMenu [Untagged] inactive", text);
		Assert.Contains("Cannot carry out \"No.Such\"", text);
		Assert.Contains("Open URL: https://example.com", text);
		Assert.DoesNotContain("after.quit", text);
	}
}
