using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The shop jobs, each from the start, signed in, through the host and the game server
// stand-in (tests/GameServerFixture.cs); coins and items an account starts with are the test's own
// grant.
public class ShopTests
{
	static int users;
	static StringWriter log = new StringWriter(); // what the game wrote on stderr
	// items of the placeholder catalogue (the game server stand-in's: non-fixed ids take the cosmetic
	// types in turn from Celebration, so 6 is a celebration and 7 a shot effect)
	const int celebration = 6, shotEffect = 7, mysticBox = 354, goldenKey = 241, pro1 = 220;

	static ShopManager Shop => ShopManager.instance;
	static CBASPlayer Player => BASManager.instance.basPlayer;

	// host commands in this process; what `screen` printed
	static string Run(string commands)
	{
		StringWriter screen = new StringWriter();
		GameHost.Program.Run(new StringReader(commands), screen, false);
		return screen.ToString();
	}

	static string Screen() => Run("frames 2\nscreen\n");

	static void Click(string text)
	{
		Assert.True(GUIRecorder.Click(text), "no \"" + text + "\" on the screen:\n" + GUIRecorder.ScreenText());
		Run("frames 2\n");
	}

	// runs frames (in real time: the requests are real) until the condition holds
	static void Until(Func<bool> condition, double seconds = 20)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition() && clock.Elapsed.TotalSeconds < seconds) {
			Run("frames 3\n");
			Thread.Sleep(5);
		}
		Assert.True(condition(), "timed out; the screen:\n" + GUIRecorder.ScreenText() + "\nthe game's log:\n" + Tail(log.ToString()));
	}

	static string Tail(string text) => text.Length > 3000 ? text.Substring(text.Length - 3000) : text;

	static void UntilShown(string text, double seconds = 20) => Until(() => GUIRecorder.ScreenText().Contains(text), seconds);

	// A fresh game for a new Steam user: the game offers to register, the player registers a login
	// (which the game server starts with the granted coins and items) and is signed in at the menu.
	static string SignedIn(int coins, params int[] items)
	{
		int n = Interlocked.Increment(ref users);
		string login = "shop" + n + "x" + System.Random.Shared.Next(1000, 9999);
		GameServerFixture.Grant(login, coins, items);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable("STEAM_USER", "7659" + n + "0" + System.Random.Shared.Next(100000, 999999));
		Console.SetError(log = new StringWriter());
		Network.Disconnect();
		GameHost.Program.Start();
		UntilShown("Register one!", 30);
		Click("Register");
		UntilShown("Register Your Login");
		Run("type 1 " + login + "\ntype 2 secret12\ntype 3 secret12\nframes 2\n");
		Click("Register");
		UntilShown("is ready");
		Click("OK");
		UntilShown("You are logged in as " + login);
		Click("OK");
		// the prices (o=20) and the coins
		Until(() => Player.loginStatus == LoginStatus.Logged && Shop.coins == coins && Shop.items[celebration].price > 0 && GUIRecorder.ScreenText().Contains("PLAY ONLINE"));
		return login;
	}

	static void OpenYourItems()
	{
		Click("SHOP");
		Click("YOUR ITEMS");
		UntilShown("Your Items");
	}

	// the promo item the menu's promo panel shows now
	static int PromoItem => Shop.promoItems[Shop.promoItemID];

	[Fact]
	public void YourItemsListsTheOwnedItemsOfEachCategory()
	{
		SignedIn(0, celebration, shotEffect);
		OpenYourItems();
		Assert.Contains("[Celebrations]", Screen());
		Click("Celebrations");
		string screen = Screen();
		Assert.Contains("Item " + celebration, screen);
		Assert.DoesNotContain("Item " + shotEffect, screen);
		Click("Shot Effects");
		Assert.Contains("Item " + shotEffect, Screen());
		Click("EXIT");
		UntilShown("PLAY ONLINE");
	}

	[Fact]
	public void AnItemIsEquippedAndUnequipped()
	{
		string login = SignedIn(0, celebration);
		OpenYourItems();
		Click("Celebrations");
		Click("");
		Click("Use Item!");
		Assert.Contains("You are using this item!", Screen());
		Assert.Equal(celebration, Player.currentCelebrationID);
		Assert.Equal(celebration, PlayerPrefs.GetInt("currentCelebrationID_" + login, -1));
		Click("NO ITEM");
		Click("Use Item!");
		Assert.Equal(-1, Player.currentCelebrationID);
		Assert.Equal(-1, PlayerPrefs.GetInt("currentCelebrationID_" + login, 0));
	}

	[Fact]
	public void TheSelectedItemIsPreviewed()
	{
		SignedIn(0, shotEffect);
		OpenYourItems();
		Click("Shot Effects");
		Click("");
		Run("frames 5\n");
		// the shot effect's object follows the preview ball, launched in the preview scene
		GameObject effect = Shop.shotEffectPreviewObjects[Shop.items[shotEffect].objectIndex];
		Assert.True(effect.activeSelf);
		Assert.Same(Shop.previewBallObject, effect.GetComponent<ItemShotEffectScript>().ballObject);
		Assert.True(Shop.previewCamera.gameObject.activeSelf);
		Assert.False(Shop.isActivatingEffectsNow);
	}

	[Fact]
	public void ThePromoPanelShowsTheOffersInTurn()
	{
		SignedIn(0);
		Until(() => Shop.promoItemsLength >= 2);
		int first = PromoItem;
		string screen = Screen();
		Assert.Contains("Item " + first, screen);
		Assert.Contains("[button] Buy Now!", screen);
		Run("wait 8\n");
		Assert.NotEqual(first, PromoItem);
		Assert.Contains("Item " + PromoItem, Screen());
	}

	[Fact]
	public void ShopPricesAreTheServersWithTheOffersDiscounted()
	{
		SignedIn(0);
		// the fixed prices and a current half-price offer of the game server stand-in
		Assert.Equal(250, Shop.items[ShopManager.fullscreenID].price);
		Assert.Equal(150, Shop.items[ShopManager.shirtNumberID].price);
		Until(() => Shop.promoItemsLength > 0);
		CItem offer = Shop.items[PromoItem];
		Assert.Equal(offer.prevPrice / 2, offer.price);
		string screen = Screen();
		Assert.Contains("label: -50%", screen);
		Assert.Contains("label: " + StaticVariables.NumberToPriceFormat(offer.price), screen);
		Assert.Contains("label: " + StaticVariables.NumberToPriceFormat(offer.prevPrice), screen);
	}

	[Fact]
	public void AnItemIsBoughtWithCoins()
	{
		string login = SignedIn(1000);
		Until(() => Shop.promoItemsLength > 0);
		int item = PromoItem, price = Shop.items[item].price;
		Click("Buy Now!");
		UntilShown("You have bought Item " + item + "!");
		Assert.Equal(1000 - price, Shop.coins);
		Assert.True(Player.items[item]);
		Assert.Equal(1000 - price, GameServerFixture.Account(login, "Coins"));
		Assert.Contains(item, ((IEnumerable)GameServerFixture.Account(login, "Items")).Cast<int>());
		Assert.True(Shop.hasNewItem);
		// the new item is shown among the player's items, in use
		Click("Show Item");
		Assert.Contains("You are using this item!", Screen());
	}

	[Fact]
	public void WithTooFewCoinsTheShopAsksForCoins()
	{
		string login = SignedIn(10);
		Until(() => Shop.promoItemsLength > 0);
		int item = PromoItem;
		Click("Buy Now!");
		UntilShown("Not enough coins");
		Assert.False(Player.items[item]);
		Assert.Equal(10, GameServerFixture.Account(login, "Coins"));
		Click("Back");
		UntilShown("Your Items");
	}

	[Fact]
	public void AfterAPriceChangeTheNewPriceIsShownAndNothingIsBought()
	{
		string login = SignedIn(1000);
		Until(() => Shop.promoItemsLength > 0);
		int item = PromoItem, price = Shop.items[item].price;
		// the server's price moved since the game read it
		Shop.items[item].price = price - 1;
		Click("Buy Now!");
		UntilShown("The price has changed");
		Assert.Equal(price, Shop.items[item].price);
		Assert.False(Player.items[item]);
		Assert.Equal(1000, Shop.coins);
		Assert.Equal(1000, GameServerFixture.Account(login, "Coins"));
	}

	[Fact]
	public void BoughtCoinsStayUnpaid()
	{
		string login = SignedIn(0);
		Until(() => Shop.promoItemsLength > 0);
		Click("Buy Now!");
		UntilShown("Not enough coins");
		Click("Buy Coins!");
		UntilShown("Buy 500");
		Click("Buy 500");
		// the transaction is made (o=32) and waits for a payment nothing here makes
		UntilShown("Waiting for the payment");
		Assert.Equal(CreateTransactionCoinsFinishStatus.OK, BASManager.instance.createTransactionCoinsFinishStatus);
		Assert.True(BASManager.instance.lastTransactionCoinsID > 0);
		Click("I have paid");
		UntilShown("Buy 500");
		Assert.Equal(0, Shop.coins);
		Assert.Equal(0, GameServerFixture.Account(login, "Coins"));
	}

	[Fact]
	public void ABoxIsOpenedWithAKey()
	{
		string login = SignedIn(0, mysticBox, goldenKey);
		OpenYourItems();
		Assert.Contains("Item " + mysticBox, Screen());
		Click("Open The Box");
		UntilShown("This box holds one of these items");
		Click("Open The Box");
		UntilShown("You won", 30);
		int won = Shop.winIndex;
		Assert.Equal(OpenBoxStage.Win, Shop.openBoxStage);
		Assert.Contains("You won Item " + won + "!", Screen());
		Assert.True(Player.items[won]);
		Assert.Equal(0, Player.keyCount);
		Assert.Contains(won, ((IEnumerable)GameServerFixture.Account(login, "Items")).Cast<int>());
		Assert.Equal(0, GameServerFixture.Account(login, "Keys"));
		Click("OK");
		UntilShown("Your Items");
	}

	[Fact]
	public void TheFourOptionDialogsOpenAndApplyTheirChoices()
	{
		string login = SignedIn(0, ShopManager.fullscreenID, ShopManager.shirtNumberID, pro1);
		// fullscreen: from the fullscreen item among the player's items
		OpenYourItems();
		Click("Fullscreen Options");
		string mode = Shop.resolutionStrings[0];
		Click(mode);
		Click("OK");
		Assert.True(UnityEngine.Screen.fullScreen);
		Assert.Equal(UnityEngine.Screen.resolutions[Shop.resolutionIndexes[0]].width, UnityEngine.Screen.width);
		Assert.Equal(Shop.resWidth, PlayerPrefs.GetInt("resWidth"));
		Click("EXIT");
		UntilShown("PLAY ONLINE");
		// Options opens the shirt number, shot effects and PRO dialogs; each closes back to Options
		Click("OPTIONS");
		Click("Shirt Number");
		Assert.Contains("Shirt Number Options", Screen());
		Run("type 1 17\nframes 2\n");
		Click("+");
		Click("OK");
		Assert.Equal(18, Player.currentShirtNumber);
		Assert.Equal(18, PlayerPrefs.GetInt("currentShirtNumber_" + login));
		Assert.Equal(MenuState.Options, Menu.instance.menuState);
		Click("Hide Shot Effects");
		Assert.Contains("[ ] Hide shot effects", Screen());
		Click("Hide shot effects");
		Click("OK");
		Assert.True(Shop.currentMuteEffects);
		Assert.Equal(1, PlayerPrefs.GetInt("currentMuteEffects_" + login));
		Click("PRO Options");
		Assert.Contains("PRO Options", Screen());
		Run("type 1 PL\ntype 2 What a goal!\nframes 2\n");
		Click("Score Board 3");
		Click("OK");
		Assert.Equal("pl", BASManager.instance.proCC);
		Assert.Equal("What a goal!", BASManager.instance.proGoalMessage);
		Assert.Equal(2, BASManager.instance.proHudNumber);
		Assert.Equal("pl", StaticVariables.countryCode);
		Assert.Equal("What a goal!", PlayerPrefs.GetString("proGoalMessage_" + login));
		Assert.Equal(MenuState.Options, Menu.instance.menuState);
		Click("Cancel");

		// in a match, the same from the match menu's Options
		Run("click PLAY ONLINE\nframes 5\nclick Create Room\nframes 5\nclick Create\n");
		Until(() => GameManager.instance != null && GameManager.instance.localPlayer != null && Network.isServer);
		Run("frames 10\n");
		if (!GameManager.instance.isMenuOpened)
			Run("key Escape\nframes 3\n");
		Click("Options");
		// (the fullscreen item's dialog too: OK applies the chosen resolution and Options is back)
		Click("Fullscreen Options");
		Click(Shop.resolutionStrings[1]);
		Click("OK");
		Assert.Equal(UnityEngine.Screen.resolutions[Shop.resolutionIndexes[1]].width, UnityEngine.Screen.width);
		Assert.True(GameManager.instance.menuGameComponent.options);
		foreach (string dialog in new[] { "Shirt Number", "Hide Shot Effects", "PRO Options" }) {
			Click(dialog);
			Assert.False(GameManager.instance.menuGameComponent.options);
			Click("Cancel");
			Assert.True(GameManager.instance.menuGameComponent.options, dialog);
		}
	}

	[Fact]
	public void InAMatchKeysOneAndTwoSwitchTheCelebrationAndItIsApplied()
	{
		int second = celebration + 6;
		SignedIn(0, celebration, second);
		Run("click PLAY ONLINE\nframes 5\nclick Create Room\nframes 5\nclick Create\n");
		Until(() => GameManager.instance != null && GameManager.instance.localPlayer != null && Network.isServer);
		Run("frames 10\n");
		if (GameManager.instance.isMenuOpened)
			Run("key Escape\nframes 3\n");
		Run("key Alpha2\nframes 2\n");
		Assert.Equal(celebration, Player.currentCelebrationID);
		Assert.Contains("Celebrations: Item " + celebration, Screen());
		Run("key Alpha2\nframes 2\n");
		Assert.Equal(second, Player.currentCelebrationID);
		// applied to the player in the match once the keys rest
		Run("wait 2.5\n");
		Assert.Equal(second, GameManager.instance.players[0].basPlayer.currentCelebrationID);
		Assert.DoesNotContain("Celebrations: Item", Screen());
		Run("key Alpha1\nframes 2\nkey Alpha1\nframes 2\n");
		Assert.Equal(-1, Player.currentCelebrationID);
	}
}
