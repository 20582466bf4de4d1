using UnityEngine;

// ShopManager's result screens and info pages (drawn by OnGUIService for their ShopMenuState), the
// secret item opening and the box roulette.
public partial class ShopManager : MonoBehaviour
{
	// the coins of each buy-coins option (the option id is the index)
	[System.NonSerialized]
	public int[] coinsOptions = new int[]{500, 1000, 2500, 7500, 18000};

	/// <summary>
	/// The shop's backdrop: the screen darkened and the shop background in the middle.
	/// </summary>
	public virtual void ShowBackground ()
	{
		if (!Event.current.type.Equals(EventType.Repaint))
			return;
		Graphics.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteSquare, new Rect(0, 0, 1, 1), 0, 0, 0, 0, new Color(0, 0, 0, 0.6f));
		Graphics.DrawTexture(new Rect(Screen.width * 0.5f - shopBG.width * 0.5f, Screen.height * 0.5f - shopBG.height * 0.5f, shopBG.width, shopBG.height), shopBG, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
	}

	public virtual void BeginShopPage (string title)
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 300, Screen.height * 0.5f - 200, 600, 400), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 280, Screen.height * 0.5f - 190, 560, 380));
		GUILayout.Label(title, "LabelTitle");
		GUILayout.Space(10);
	}

	/// <summary>
	/// A row of centred buttons at the bottom of a page; returns the index of the one pressed, or -1.
	/// </summary>
	public virtual int EndShopPage (params string[] buttons)
	{
		int pressed = -1;
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		for (int i = 0; i < buttons.Length; i++)
			if (GUILayout.Button(buttons[i], GUILayout.Width(160), GUILayout.Height(40)))
				pressed = i;
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		return pressed;
	}

	public virtual string ItemName (int itemID)
	{
		if (itemID < 0 || itemID >= items.Length)
			return string.Empty;
		return items[itemID].name;
	}

	/// <summary>
	/// Back to the player's items, on this item if it is owned.
	/// </summary>
	public virtual void BackToShop (int itemID)
	{
		StartShop(itemID, true, false);
	}

	/// <summary>
	/// The result of BASManager.BuyItem: a bought secret item is opened (OpenSecret) first.
	/// </summary>
	public virtual void MenuBuyItemFinish ()
	{
		BASManager bas = BASManager.instance;
		switch (bas.buyItemFinishStatus)
		{
		case BuyItemFinishStatus.OK:
			hasNewItem = true;
			if (lastBuyItemID >= 0 && lastBuyItemID < items.Length && items[lastBuyItemID].isSecret && openSecretTimer < 0f)
			{
				openSecretTimer = 0f;
				menuState = ShopMenuState.OpenSecret;
				return;
			}
			BeginShopPage("Thank you!");
			GUILayout.Label("You have bought " + ItemName(lastBuyItemID) + "!", "LabelWrap");
			GUILayout.Label("Coins left: " + coins, "LabelWrap");
			if (EndShopPage("Show Item") == 0)
				BackToShop(lastBuyItemID);
			break;
		case BuyItemFinishStatus.PriceIncrease:
			BeginShopPage("The price has changed");
			GUILayout.Label("The price of this item has just changed. Have a look at the new price and try again.", "LabelWrap");
			if (EndShopPage("OK") == 0)
				BackToShop(-1);
			break;
		case BuyItemFinishStatus.Error:
			BeginShopPage("Error");
			GUILayout.Label("The item could not be bought (you may own it already or lack the coins).", "LabelWrap");
			if (EndShopPage("OK") == 0)
				BackToShop(-1);
			break;
		default:
			BeginShopPage("Buying...");
			GUILayout.Label("Please wait...", "LabelWrap");
			if (EndShopPage(bas.wwwTimer > bas.buttonTime ? "Back" : "...") == 0 && bas.wwwTimer > bas.buttonTime)
				BackToShop(-1);
			break;
		}
	}

	/// <summary>
	/// Waiting for a coins transaction to be paid (BASManager.CheckBuyCoins(true) tells), then its
	/// result. Nothing here pays it: a purchase stays unpaid until the shop confirms it.
	/// </summary>
	public virtual void MenuBuyCoinsFinish ()
	{
		BASManager bas = BASManager.instance;
		switch (bas.buyCoinsFinishStatus)
		{
		case BuyCoinsFinishStatus.OK:
			BeginShopPage("Thank you!");
			if (bas.lastOptionID == nickID)
				GUILayout.Label("You can change your nick now: go to the user panel.", "LabelWrap");
			else
				GUILayout.Label("You got " + lastAddedCoins + " coins! You have " + coins + " coins now.", "LabelWrap");
			if (EndShopPage("OK") == 0)
				BackToShop(-1);
			break;
		case BuyCoinsFinishStatus.Error:
			BeginShopPage("Error");
			GUILayout.Label("The payment could not be checked. Try again later.", "LabelWrap");
			if (EndShopPage("Back") == 0)
				menuState = ShopMenuState.BuyCoins;
			break;
		default:
			BeginShopPage("Waiting for the payment");
			GUILayout.Label("Confirm the payment in the Steam overlay. Your coins come when it is paid.", "LabelWrap");
			int pressed = EndShopPage("I have paid", "Cancel");
			if (pressed == 0)
				BuyCoinsFinish();
			else if (pressed == 1)
				menuState = ShopMenuState.BuyCoins;
			break;
		}
	}

	/// <summary>
	/// Creating a coins transaction (BASManager.CreateTransactionCoinsSteam); on success the
	/// BASManager moves on to BuyCoinsFinish.
	/// </summary>
	public virtual void MenuCreateTransactionCoinsFinish ()
	{
		BASManager bas = BASManager.instance;
		switch (bas.createTransactionCoinsFinishStatus)
		{
		case CreateTransactionCoinsFinishStatus.Creating:
		case CreateTransactionCoinsFinishStatus.OK:
			BeginShopPage("Creating the transaction...");
			GUILayout.Label("Please wait...", "LabelWrap");
			if (EndShopPage(bas.wwwTimer > bas.buttonTime ? "Back" : "...") == 0 && bas.wwwTimer > bas.buttonTime)
				menuState = ShopMenuState.BuyCoins;
			break;
		case CreateTransactionCoinsFinishStatus.Error:
			BeginShopPage("Error");
			GUILayout.Label("The transaction could not be created. Steam has to be running.", "LabelWrap");
			if (EndShopPage("Back") == 0)
				menuState = ShopMenuState.BuyCoins;
			break;
		default:
			BeginShopPage("Not available");
			GUILayout.Label("This item can't be bought here.", "LabelWrap");
			if (EndShopPage("Back") == 0)
				BackToShop(-1);
			break;
		}
	}

	public virtual void LoginNeedInfo (ShopMenuState backState)
	{
		BeginShopPage("Log in first");
		GUILayout.Label("You need to be logged in to buy items and coins. Log in with Steam in the main menu.", "LabelWrap");
		if (EndShopPage("Back") == 0)
			menuState = backState;
	}

	public virtual void CoinsNeedInfo ()
	{
		BeginShopPage("Not enough coins");
		GUILayout.Label("You don't have enough coins to buy this item. You have " + coins + " coins.", "LabelWrap");
		int pressed = EndShopPage("Buy Coins!", "Back");
		if (pressed == 0)
			menuState = ShopMenuState.BuyCoins;
		else if (pressed == 1)
			BackToShop(-1);
	}

	/// <summary>
	/// The coins options: each creates a Steam coins transaction (o=32) for its option id.
	/// </summary>
	public virtual void BuyCoins ()
	{
		BeginShopPage("Buy Coins");
		GUILayout.Label("You have " + coins + " coins.", "LabelWrap");
		// the double coins offer: the fullscreen item's price 2 marks it
		bool doubleCoinsOffer = items.Length > fullscreenID && items[fullscreenID].price == 2;
		for (int i = 0; i < coinsOptions.Length; i++)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(new GUIContent(CoinsToIcon(coinsOptions[i], true, false)), GUILayout.Width(40), GUILayout.Height(40));
			GUILayout.Label(StaticVariables.NumberToPriceFormat(coinsOptions[i]) + " coins" + (doubleCoinsOffer ? " x2" : string.Empty), "LabelTitle", GUILayout.Width(300));
			if (GUILayout.Button("Buy " + StaticVariables.NumberToPriceFormat(coinsOptions[i]), "ButtonOrange", GUILayout.Width(160), GUILayout.Height(36)))
			{
				if (BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged)
					menuState = ShopMenuState.LoginNeedInfoBuy;
				else
				{
					StartCoroutine(BASManager.instance.CreateTransactionCoinsSteam(i));
					menuState = ShopMenuState.CreateTransactionCoinsFinish;
					BASManager.instance.wwwTimer = 0;
				}
			}
			GUILayout.EndHorizontal();
		}
		bool sms = BASManager.instance.autoCC == "pl" || BASManager.instance.autoCC == "tr";
		int pressed = sms ? EndShopPage("Pay by SMS", "Support", "Back") : EndShopPage("Support", "Back");
		if (!sms && pressed >= 0) pressed++;
		if (pressed == 0)
			menuState = ShopMenuState.BuyCoinsSMS;
		else if (pressed == 1)
			menuState = ShopMenuState.Support;
		else if (pressed == 2)
			BackToShop(-1);
	}

	public virtual void BuyCoinsSMS ()
	{
		BeginShopPage("Pay by SMS");
		GUILayout.Label("Paying by SMS is not available in this version of the game: buy coins with Steam.", "LabelWrap");
		int pressed = EndShopPage("SMS not working?", "Back");
		if (pressed == 0)
			menuState = ShopMenuState.SMSNotWorking;
		else if (pressed == 1)
			menuState = ShopMenuState.BuyCoins;
	}

	public virtual void SMSNotWorking ()
	{
		BeginShopPage("SMS not working?");
		GUILayout.Label("If a code you paid for does not work, write to the support with the phone number and the time of the SMS.", "LabelWrap");
		int pressed = EndShopPage("Support", "Back");
		if (pressed == 0)
			menuState = ShopMenuState.Support;
		else if (pressed == 1)
			menuState = ShopMenuState.BuyCoins;
	}

	public virtual void PSCInfo ()
	{
		BeginShopPage("Paysafecard");
		GUILayout.Label("Coins bought with a paysafecard are added to your account once the payment is confirmed.", "LabelWrap");
		if (EndShopPage("Back") == 0)
			menuState = ShopMenuState.BuyCoins;
	}

	public virtual void Support ()
	{
		BeginShopPage("Support");
		GUILayout.Label("Problems with a payment? Write to the support on the game's forum with your login and the time of the payment.", "LabelWrap");
		int pressed = EndShopPage("Forum", "Back");
		if (pressed == 0)
			StaticVariables.OpenURLTop(StaticVariables.domain + "/forum");
		else if (pressed == 1)
			menuState = ShopMenuState.BuyCoins;
	}

	/// <summary>
	/// A bought secret item is opened: the closed secret for the first half of openSecretTime, then
	/// the opened one with the item; OK goes to the item.
	/// </summary>
	public virtual void OpenSecret ()
	{
		if (openSecretTimer < 0f)
			openSecretTimer = 0f;
		bool opened = openSecretTimer >= openSecretTime * 0.5f;
		BeginShopPage(opened ? "Your secret item" : "Opening the secret...");
		Rect rect = new Rect(Screen.width * 0.5f - secretClosed.width * 0.5f, Screen.height * 0.5f - 130, secretClosed.width, secretClosed.height);
		if (Event.current.type.Equals(EventType.Repaint))
		{
			Graphics.DrawTexture(rect, secretBG, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
			Graphics.DrawTexture(rect, opened ? secretOpened : secretClosed, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
		}
		if (opened)
			GUILayout.Label("You got " + ItemName(lastBuyItemID) + "!", "LabelTitle");
		if (EndShopPage(openSecretTimer >= openSecretTime ? "OK" : "...") == 0 && openSecretTimer >= openSecretTime)
		{
			openSecretTimer = -1f;
			BackToShop(lastBuyItemID);
		}
	}

	/// <summary>
	/// The box: its items with their rarity frames and the open button (a golden key opens it);
	/// while opening, the roulette spins over the items and stops on boxRouletteWinIndex, then the
	/// win shows. True when closed.
	/// </summary>
	public virtual bool OpenBox (bool isShop, int boxID)
	{
		BASManager bas = BASManager.instance;
		int count = Mathf.Min(boxItemsCount, boxItemsIndexes.Length);
		bool closed = false;
		// the roulette runs on repaint, once a frame
		if (openBoxStage == OpenBoxStage.Opening && Event.current.type.Equals(EventType.Repaint))
			BoxRouletteStep(count);
		if (openBoxStage == OpenBoxStage.Win && Event.current.type.Equals(EventType.Repaint))
			boxRouletteWinTimer += Time.unscaledDeltaTime;
		BeginShopPage(ItemName(boxID));
		switch (openBoxStage)
		{
		case OpenBoxStage.ReadyToOpen:
			GUILayout.Label("This box holds one of these items:", "LabelWrap");
			DrawBoxItems(count, -1);
			if (bas.basPlayer.keyCount > 0 && bas.basPlayer.nextItem >= 0)
			{
				int pressed = EndShopPage("Open The Box", "Back");
				if (pressed == 0)
					StartCoroutine(bas.OpenBox(bas.basPlayer.login, bas.basPlayer.passwordSha1, false, boxID));
				else if (pressed == 1)
					closed = true;
			}
			else
			{
				GUILayout.Label(bas.basPlayer.keyCount > 0 ? "You can't open this box." : "You need a golden key to open the box.", "LabelWrap");
				int pressed = EndShopPage("Buy a key", "Back");
				if (pressed == 0)
					GlobalManager.instance.OpenSteamBallStoreMainItems();
				else if (pressed == 1)
					closed = true;
			}
			break;
		case OpenBoxStage.Opening:
			GUILayout.Label("Opening...", "LabelWrap");
			DrawBoxItems(count, Mathf.FloorToInt(boxRouletteTimer) % Mathf.Max(count, 1));
			EndShopPage();
			break;
		case OpenBoxStage.Win:
			hasNewItem = true;
			GUILayout.Label("You won " + ItemName(winIndex) + "!", "LabelTitle");
			DrawBoxItems(count, boxRouletteWinIndex);
			if (EndShopPage("OK") == 0)
				closed = true;
			break;
		case OpenBoxStage.Failed:
			GUILayout.Label("The box could not be opened.", "LabelWrap");
			if (EndShopPage("Back") == 0)
				closed = true;
			break;
		default:
			GUILayout.Label("Loading...", "LabelWrap");
			if (EndShopPage(bas.wwwTimer > bas.buttonTime ? "Back" : "...") == 0 && bas.wwwTimer > bas.buttonTime)
				closed = true;
			break;
		}
		if (closed)
			openBoxStage = OpenBoxStage.Null;
		return closed;
	}

	/// <summary>
	/// One frame of the roulette: boxRouletteTimer is the position in items, run at
	/// boxRouletteMaxSpeed and slowed evenly (boxRouletteDecell) to stop on boxRouletteWinIndex after
	/// boxRouletteRand rounds; then the Win stage.
	/// </summary>
	public virtual void BoxRouletteStep (int count)
	{
		if (count <= 0 || boxRouletteWinIndex < 0 || boxRouletteWinIndex >= count)
		{
			openBoxStage = OpenBoxStage.Win;
			return;
		}
		float distance = boxRouletteRand * count + boxRouletteWinIndex;
		if (boxRouletteDecell <= 0f)
			boxRouletteDecell = boxRouletteMaxSpeed * boxRouletteMaxSpeed / (2f * Mathf.Max(distance, 1f));
		boxRouletteWinTimer += Time.unscaledDeltaTime;
		float t = Mathf.Min(boxRouletteWinTimer, boxRouletteMaxSpeed / boxRouletteDecell);
		boxRouletteTimer = boxRouletteMaxSpeed * t - boxRouletteDecell * t * t * 0.5f;
		if (t >= boxRouletteMaxSpeed / boxRouletteDecell)
		{
			boxRouletteTimer = distance;
			boxRouletteWinTimer = 0;
			openBoxStage = OpenBoxStage.Win;
		}
	}

	/// <summary>
	/// The box's items in a row of icons in their rarity frames, the marked one with the win mark.
	/// </summary>
	public virtual void DrawBoxItems (int count, int marked)
	{
		GUILayout.BeginHorizontal();
		for (int i = 0; i < count; i++)
		{
			int itemID = boxItemsIndexes[i];
			if (itemID < 0 || itemID >= items.Length)
				continue;
			GUILayout.BeginVertical(GUILayout.Width(64));
			GUILayout.Label(new GUIContent(items[itemID].icon), GUILayout.Width(60), GUILayout.Height(60));
			Rect last = GUILayoutUtility.GetLastRect();
			if (Event.current.type.Equals(EventType.Repaint))
			{
				if (items[itemID].rarity >= 0 && items[itemID].rarity < rarity.Length)
					Graphics.DrawTexture(last, rarity[items[itemID].rarity], new Rect(0, 0, 1, 1), 0, 0, 0, 0);
				if (items[itemID].rarity == rarity.Length - 1)
					Graphics.DrawTexture(new Rect(last.x, last.y, 16, 16), rarity5Icon, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
				if (i == marked)
					Graphics.DrawTexture(last, winItemMark, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
			}
			GUILayout.Label(i == marked ? "> " + items[itemID].name + " <" : items[itemID].name, "LabelItemName");
			GUILayout.EndVertical();
		}
		GUILayout.EndHorizontal();
	}
}
