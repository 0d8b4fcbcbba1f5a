/*
 * Plays the Game and Menu scenes through Player.Tap and checks GameManager's fields, PlayerPrefs
 * and the printed output. Each test opens a scene with Open and drives it by tapping GameManager
 * methods by name. Waits are counted in Player's frames of 0.02 seconds, so the time checks
 * compare against whole seconds or ranges rather than exact values.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class GameTests : PlayerTest
{
	/// <summary>
	/// A property rather than a field, so each use asks GameManager.Instance again after a scene
	/// reload.
	/// </summary>
	GameManager gm { get { return GameManager.Instance; } }

	/// <summary>
	/// Makes a round ready to play: the keys are placed, then ButtonPause false lets time run.
	/// </summary>
	void Play()
	{
		Open("Game");
		Player.Tap("GameManager.GenerateClosedRooms");
		Player.Tap("GameManager.ButtonPause false");
	}

	static Color ColorOf(Component c) { return c.GetComponent<Renderer>().material.color; }

	[Fact]
	public void OpeningReadsTheSavesAndFreezesTime()
	{
		PlayerPrefs.SetFloat("Besttime", 75);
		PlayerPrefs.SetInt("boosterSpeedCount", 2);
		PlayerPrefs.SetInt("scores", 40);
		Open("Game");
		// The scene opens with time frozen, so nothing timed advances until the pause is lifted.
		Assert.Equal(0, Time.timeScale);
		// 75 saved seconds are shown as minutes and seconds, 01:15.
		Assert.Equal("Best Time: 01:15", gm.BesttimeText.text);
		Assert.Equal(new[] { "2", "2", "0", "40" }, new[] { gm.boosterSpeedCountText, gm.shopBoosterSpeedtext, gm.shopBoosterInvisibletext, gm.moneytext }.Select(t => t.text));
		Assert.True(gm.popupMain.activeSelf);
		// The two events must be printed on consecutive lines, in this order.
		Assert.Contains("Analytics event: Start Level 0\nAnalytics timed event begins: Time Level 0", output.ToString());
		PlayerPrefs.DeleteAll();
		Open("Game");
		Assert.Equal("Best Time: N/A", gm.BesttimeText.text);
	}

	[Fact]
	public void RestartOpensOnTheShopOnce()
	{
		Open("Game");
		Player.Tap("GameManager.ButtonRestart");
		// An empty line carries out nothing but still runs one frame, so any newly built objects
		// get their Start before the asserts.
		Player.Tap("");
		Assert.True(gm.popupShop.activeSelf);
		Assert.False(gm.popupMain.activeSelf);
		Player.Tap("GameManager.ButtonMainMenu");
		Player.Tap("");
		Assert.False(gm.popupShop.activeSelf);
		Assert.True(gm.popupMain.activeSelf);
		Assert.Contains("Analytics event: Restart game", output.ToString());
		Assert.Contains("Analytics event: Go To MM", output.ToString());
	}

	[Fact]
	public void EachKeyLiesInARoomThatTheNextKeyOpens()
	{
		Open("Game");
		Player.Tap("GameManager.GenerateClosedRooms");
		// The room that holds each key, and the door of a room.
		Func<int, GameObject> holder = i => GameObject.Find("Key" + i + "(Clone)").transform.parent.parent.gameObject;
		Func<GameObject, InteractiveObj> door = room => room.GetComponentsInChildren<InteractiveObj>().Single(o => o.name.Contains("Door"));
		// The keys form a chain. Key 2 lies in the first room, whose door needs key 1; key 1 lies
		// in a room whose door needs key 0; key 0 lies in an open room. Key 2 opens the exit.
		GameObject first = holder(2), second = holder(1), third = holder(0);
		Assert.Equal(3, new[] { first, second, third }.Distinct().Count());
		Assert.True(door(first).isLocked);
		Assert.Equal(gm.Keys[1], door(first).key);
		// A locked door takes its key's colour.
		Assert.Equal(ColorOf(gm.Keys[1].transform), ColorOf(door(first)));
		Assert.True(door(second).isLocked);
		Assert.Equal(gm.Keys[0], door(second).key);
		Assert.False(door(third).isLocked);
		Assert.Equal(Color.white, ColorOf(door(third)));
		InteractiveObj exit = GameObject.Find("ToExit").GetComponent<InteractiveObj>();
		Assert.True(exit.isLocked);
		Assert.Equal(gm.Keys[2], exit.key);
		Assert.Equal(ColorOf(gm.Keys[2].transform), ColorOf(exit));
		foreach (GameObject room in new[] { first, second, third })
		{
			InteractiveObj key = room.GetComponentsInChildren<InteractiveObj>().Single(o => o.obj == InteractiveObj.Interact.Key);
			// The key is also listed in its point's Obj array, not only placed under it.
			Assert.Contains(key, key.transform.parent.GetComponent<NavMeshPointGo>().Obj);
			// Each key room keeps exactly one of the fake keys its corner was built with.
			Assert.Single(room.GetComponentsInChildren<InteractiveObj>(), o => o.obj == InteractiveObj.Interact.FakeKey);
		}
		GameObject[] enemies = gm.Enemies.Where(e => e.activeSelf).ToArray();
		// Of the seven enemies built inactive, two are activated, and neither stands in the first
		// or second key room.
		Assert.Equal(2, enemies.Length);
		Assert.DoesNotContain(enemies, e => new[] { first, second }.Contains(e.transform.parent.gameObject));
	}

	[Fact]
	public void ClockRunsOnceTheKeysArePlacedAndStopsOnPause()
	{
		Open("Game");
		Player.Tap("GameManager.ButtonPause false");
		Player.Tap("wait 1");
		// While unpaused but before the keys are placed, the clock stays at zero.
		Assert.Equal(0, gm.time);
		Player.Tap("GameManager.GenerateClosedRooms");
		Player.Tap("wait 2.5");
		// Only whole seconds are shown, so about 2.5 seconds reads as 00:02.
		Assert.Equal("Time: 00:02", gm.textTime.text);
		Player.Tap("GameManager.ButtonPause true");
		Player.Tap("wait 2");
		Assert.Equal("Time: 00:02", gm.textTime.text);
		Assert.True(gm.popupPause.activeSelf);
		Player.Tap("GameManager.PauseAds");
		Assert.Contains("Analytics event: Tap Pause Button", output.ToString());
		Assert.Contains("Ad \"pause\" not shown", output.ToString());
	}

	[Fact]
	public void HintShowsForTwoSecondsAndDropsOthers()
	{
		Open("Game");
		Player.Tap("GameManager.ButtonPause false");
		Player.Tap("GameManager.Help Find the keys");
		Player.Tap("GameManager.Help Run");
		Assert.Equal("Find the keys", TextOf("helperText"));
		Player.Tap("wait 1.5");
		Assert.True(gm.helper.activeSelf);
		Player.Tap("wait 0.6");
		Assert.False(gm.helper.activeSelf);
	}

	[Fact]
	public void BoostersAreBoughtOnlyWithEnoughMoney()
	{
		PlayerPrefs.SetInt("scores", 250);
		Open("Game");
		Player.Tap("GameManager.BuyBooster 0");
		Player.Tap("GameManager.BuyBooster 1");
		// With 250, booster 0 costs 100 and leaves 150, which is below booster 1's cost of 200, so
		// the second purchase fails.
		Assert.Equal(150, PlayerPrefs.GetInt("scores"));
		Assert.Equal(1, PlayerPrefs.GetInt("boosterSpeedCount"));
		Assert.Equal(0, PlayerPrefs.GetInt("boosterInvisibleCount"));
		Assert.Equal(new[] { "1", "1", "0", "0", "150" }, new[] { gm.boosterSpeedCountText, gm.shopBoosterSpeedtext, gm.boosterInvisibleCountText, gm.shopBoosterInvisibletext, gm.moneytext }.Select(t => t.text));
		// Splitting on the ad's name gives two parts, so that ad was printed exactly once.
		Assert.Equal(2, output.ToString().Split("Ad \"buyitem\"").Length);
	}

	[Fact]
	public void BoostersLastTenSecondsOfRoundTime()
	{
		PlayerPrefs.SetInt("boosterSpeedCount", 1);
		PlayerPrefs.SetInt("boosterInvisibleCount", 1);
		Play();
		NavMeshAgent agent = PlayerController.Instance.agent;
		Player.Tap("GameManager.UseBoosterSpeed");
		Player.Tap("GameManager.UseBoosterInvisible");
		Player.Tap("wait 9");
		// After 9 seconds the agent runs at three times its 3.5 speed and 8 acceleration.
		Assert.Equal(new[] { 10.5f, 24 }, new[] { agent.speed, agent.acceleration });
		Assert.Equal("Invisible", PlayerController.Instance.tag);
		Assert.True(gm.invisibleImg.gameObject.activeSelf);
		Player.Tap("wait 1.5");
		// By 10.5 seconds both boosters have ended.
		Assert.Equal(new[] { 3.5f, 8 }, new[] { agent.speed, agent.acceleration });
		Assert.Equal("Visible", PlayerController.Instance.tag);
		Assert.False(gm.invisibleImg.gameObject.activeSelf);
		// With each count used up, a second use changes nothing.
		Player.Tap("GameManager.UseBoosterSpeed");
		Player.Tap("GameManager.UseBoosterInvisible");
		Assert.Equal(3.5f, agent.speed);
		Assert.Equal("Visible", PlayerController.Instance.tag);
	}

	[Fact]
	public void WinPaysTimeAndBonusAndKeepsTheLowerBestTime()
	{
		Play();
		Player.Tap("wait 3.7");
		Player.Tap("GameManager.Win");
		float best = PlayerPrefs.GetFloat("Besttime");
		Assert.InRange(best, 3.6f, 3.8f);
		// Each win pays 100 plus the whole seconds played: 3.7 s pays 103, and later 4.7 s pays
		// 104, raising the total to 207.
		Assert.Equal(103, PlayerPrefs.GetInt("scores"));
		Assert.True(gm.popupWin.activeSelf);
		Assert.Contains("Ad \"win\" not shown", output.ToString());
		Assert.Contains("Analytics event: Win Level 0\nAnalytics timed event ends: Time Level 0", output.ToString());
		Play();
		Player.Tap("wait 4.7");
		Player.Tap("GameManager.Win");
		// The slower second win keeps the 3.7 s best time.
		Assert.Equal(best, PlayerPrefs.GetFloat("Besttime"));
		Assert.Equal(207, PlayerPrefs.GetInt("scores"));
	}

	[Fact]
	public void LoseShowsItsPopupAfterThreeSecondsAndItsAdFromTheSecondLoss()
	{
		Play();
		Player.Tap("wait 2.7");
		Player.Tap("GameManager.Lose");
		// A loss after 2.7 s pays 2, the whole seconds without the bonus.
		Assert.Equal(2, PlayerPrefs.GetInt("scores"));
		Player.Tap("wait 2.5");
		// Still hidden 2.5 s after the loss; it shows by 3.5 s.
		Assert.False(gm.popupLose.activeSelf);
		Player.Tap("wait 1");
		Assert.True(gm.popupLose.activeSelf);
		Assert.Contains("Analytics event: Lose Level 0", output.ToString());
		Assert.DoesNotContain("Ad \"lose\"", output.ToString());
		Play();
		Player.Tap("GameManager.Lose");
		Player.Tap("wait 3.5");
		Assert.Contains("Ad \"lose\" not shown", output.ToString());
	}

	[Fact]
	public void NextLevelRisesUpToTheMenusMaximum()
	{
		Open("Menu");
		Player.Tap("Menu.btnStart");
		for (int i = 0; i < 8; i++)
			Player.Tap("GameManager.ButtonNextLevel");
		// Eight taps from level 0 stop at 6.
		Assert.Equal(6, PlayerPrefs.GetInt("levelCurrent"));
		Assert.Contains("Analytics event: Start Level 6", output.ToString());
	}

	[Fact]
	public void SoundPlaysOnItsObjectAndTheUrlIsPrinted()
	{
		Open("Game");
		// The argument names the object whose AudioSource plays.
		Player.Tap("GameManager.SoundPlay Click");
		Player.Tap("GameManager.OpenGameURL https://example.com/game");
		Assert.Contains("Click plays its sound", output.ToString());
		Assert.Contains("Open URL: https://example.com/game", output.ToString());
	}
}
