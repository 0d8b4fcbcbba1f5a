/*
 * Drives the TestAds screen through the player's taps and checks its loading panel and charText
 * log, reaching its private OnLoad and bookId by reflection where no tap does. It also checks shop
 * item lookup by name. Tests run one at a time, each with cleared PlayerPrefs.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class TestAdsTests : PlayerTest
{
	[Fact]
	public void PanelHidesOnceTheBookAndTheAdsAnswered()
	{
		Open("TestAds");
		Assert.NotNull(GameObject.Find("loadingPanel"));
		Assert.Equal("Загрузка данных..\n", TextOf("charText"));
		// One more tap is enough for both loads to answer, so the panel is gone and the log has
		// grown.
		Player.Tap("");
		Assert.Null(GameObject.Find("loadingPanel"));
		string text = TextOf("charText");
		Assert.StartsWith("Загрузка данных..\n", text);
		Assert.Contains("Не загружены данные по Crosspromo и Youtube\n", text);
		Assert.Contains("<color=red>Облако недоступно</color>\nЗагружены данные из <b>файла</b>\n0 - Knight (30) <color=red>100</color>\n1 - Witch (120) <color=red>45.5</color>\n2 - Page (12) <color=red>20</color>\n", text);
	}

	[Fact]
	public void OtherBooksAreIgnoredAndAMissingBookHasNoData()
	{
		Open("TestAds");
		TestAds screen = GameObject.Find("TestAds").GetComponent<TestAds>();
		MethodInfo onLoad = typeof(TestAds).GetMethod("OnLoad", BindingFlags.Instance | BindingFlags.NonPublic);
		// A book other than the screen's bookId leaves the log unchanged.
		onLoad.Invoke(screen, new object[] { "OtherBook", true });
		Assert.Equal("Загрузка данных..\n", TextOf("charText"));
		// bookId now matches, so OnLoad with false logs that the file has no data.
		typeof(TestAds).GetField("bookId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, "NoSuchBook");
		onLoad.Invoke(screen, new object[] { "NoSuchBook", false });
		Assert.EndsWith("<color=red>Облако недоступно</color>\nДанных в файле нет\n", TextOf("charText"));
		Assert.NotNull(GameObject.Find("loadingPanel"));
		Player.Tap("");
		Assert.Null(GameObject.Find("loadingPanel"));
		Assert.DoesNotContain("Knight", TextOf("charText"));
	}

	[Fact]
	public void RewardSetsTheTextAndRestartLoadsTheScreenAgain()
	{
		Open("TestAds");
		Player.Tap("TestAds.Reward");
		Assert.Equal("Reward\n", TextOf("charText"));
		GameObject old = GameObject.Find("TestAds");
		Player.Tap("TestAds.Restart");
		// Old is compared with == rather than Assert.Null because Unity's overloaded equality
		// reports a destroyed object as null.
		Player.Tap("");
		Assert.True(old == null);
		Assert.NotNull(GameObject.Find("loadingPanel"));
		Assert.Equal("Загрузка данных..\n", TextOf("charText"));
	}
}

public class ShopBalanceTests
{
	[Fact]
	public void ItemsByNameKeepTheFirstOfADuplicate()
	{
		ShopItemBalance speed = new ShopItemBalance { name = "speed", price = 100 };
		// The second "speed", priced 5, is dropped: GetItem returns the first, and null for an
		// unknown name.
		ShopBalance shop = new ShopBalance(new[] { speed, new ShopItemBalance { name = "speed", price = 5 }, new ShopItemBalance { name = "invisible", price = 200 } });
		Assert.Same(speed, shop.GetItem("speed"));
		Assert.Equal(200, shop.GetItem("invisible").price);
		Assert.Null(shop.GetItem("shield"));
	}
}
