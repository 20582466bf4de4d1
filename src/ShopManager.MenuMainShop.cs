/*
 * Draws one frame of the shop's main item screen with Unity's immediate-mode GUI. isYourItems
 * selects store mode (prices, coins, buying) or owned-items mode (equipping). The left pane shows
 * the selected entry of visibleItems with its name, price or a usage hint, and a Buy, Use, Open or
 * options button. The right pane shows coins or a title, the category selection grid and a
 * scrollable grid of item cells; a bottom row holds keys, box reopening, store links and Exit,
 * which pushes equipped items to the game or server. mainShopSelGridInt, selectedVisibleItem and
 * itemsScrollPosition persist between calls, and every Begin call is closed by its End within the
 * same pass.
 */
using Boo.Lang.Runtime;
using UnityEngine;

public partial class ShopManager : MonoBehaviour
{
    public virtual void MenuMainShop(bool isYourItems)
    {
        // Reorders items for the current category before the list is rebuilt; it runs again when
        // the category changes in this frame.
        SetCurrentItemOrders(mainShopSelGridInt);
        var text = whitePriceColor;
        var text2 = whitePriceColor;
        var num = 0;
        // num2 and num3 are the panel width and height, num4 is the right pane width and num5 is
        // the top offset of the item grid inside that pane.
        var num2 = 830;
        var num3 = 545;
        var num4 = 380;
        var num5 = 190;
        // The backdrop is 10 px wider on each side than the panel and is shifted a further 10 px
        // up.
        GUI.Box(new Rect((Screen.width*0.5f) - (num2*0.5f) - 10, (Screen.height*0.5f) - (num3*0.5f) - 10 - 10, num2 + 20,
            num3 + 5), string.Empty);
        // This area is 100 px taller than the panel and exists only to place the empty-category
        // message 250 px down.
        GUILayout.BeginArea(new Rect((Screen.width*0.5f) - (num2*0.5f), (Screen.height*0.5f) - (num3*0.5f) - 30, num2,
            (float) (num3 + 100)));
        GUILayout.Space(250);
        GUILayout.BeginHorizontal();
        var text3 = string.Empty;
        // visibleItemsLength still holds the count from the previous pass here, because
        // PrepareVisibleItems only runs afterwards.
        if (!isYourItems && visibleItemsLength == 0) text3 = "You have all items from this category.";
        GUILayout.Label(text3, "LabelTitle");
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
        // The outer area is the whole panel; the nested area is the 450 px left pane that starts
        // 10 px in.
        GUILayout.BeginArea(new Rect(Screen.width*0.5f - num2*0.5f, Screen.height*0.5f - num3*0.5f - 20, num2, num3));
        GUILayout.BeginArea(new Rect((float) 10, (float) 0, (float) 450, (float) (num3 - 30)));
        // Rebuilds visibleItems for the current mode and category; the clamp below resets a stale
        // selection, for example index 5 with only 3 items becomes 0.
        visibleItemsLength = PrepareVisibleItems(isYourItems);
        if (selectedVisibleItem >= visibleItemsLength) selectedVisibleItem = 0;
        // The detail view needs a real item id (>= 0). In owned mode, slot 0 of categories other
        // than 0 and 6 always goes to the "no item" branch below.
        if ((selectedVisibleItem >= 1 || mainShopSelGridInt == 0 || mainShopSelGridInt == 6 || !isYourItems) &&
            visibleItems[selectedVisibleItem] >= 0)
        {
            // text colors the name and current price, and text2 colors the previous price handed
            // to DrawBigPrice.
            if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged &&
                coins < items[visibleItems[selectedVisibleItem]].price && !isYourItems)
                text = whitePriceColor;
            else
                text = whitePriceColor;
            if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged &&
                coins < items[visibleItems[selectedVisibleItem]].prevPrice && !isYourItems)
                text2 = whitePriceColor;
            else
                text2 = whitePriceColor;
            if (visibleItemsLength > 0)
            {
                GUILayout.Space(20);
                GUILayout.BeginHorizontal();
                // The negative space pulls the title 37 px to the left.
                GUILayout.Space(-37);
                // Secret items show secretName in store mode; their real name appears only among
                // owned items.
                if (!items[visibleItems[selectedVisibleItem]].isSecret || isYourItems)
                    GUILayout.Label(
                        StaticVariables.AddHTMLColor(items[visibleItems[selectedVisibleItem]].name, text),
                        "LabelTitle");
                else
                    GUILayout.Label(StaticVariables.AddHTMLColor(secretName, text), "LabelTitle");

                GUILayout.EndHorizontal();
            }

            GUILayout.FlexibleSpace();
            if (!isYourItems)
            {
                // This bounds check keeps DrawBigPrice from receiving an index outside the visible
                // list.
                if (selectedVisibleItem >= 0 && selectedVisibleItem < visibleItemsLength)
                    DrawBigPrice(visibleItems[selectedVisibleItem], text, text2, false);
            }
            else
            {
                // Hints exist only for categories 1, 7, 3, 2 and 5; categories 0, 4 and 6 show
                // none.
                if (isYourItems)
                    if (mainShopSelGridInt == 1)
                        GUILayout.Label("Press 1 and 2 in the game to change between celebrations.", "LabelWrap");
                    else if (mainShopSelGridInt == 7)
                    {
                        GUILayout.Label("Press 3 and 4 in the game to change between emotions.", "LabelWrap");
                        GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        // The emotion key's display name is fetched from GlobalManager each time
                        // the label is drawn.
                        GUILayout.Label("Press " + GlobalManager.instance.GetBetterKeyName(Keys.Emotion) +
                                        " in the game to show the emotion.", "LabelWrap");
                        GUILayout.Space(50);
                        GUILayout.FlexibleSpace();
                        GUILayout.EndHorizontal();
                    }
                    else if (mainShopSelGridInt == 3)
                        GUILayout.Label("Press 5 and 6 in the game to change between visual items.", "LabelWrap");
                    else if (mainShopSelGridInt == 2)
                        GUILayout.Label("Press 7 and 8 in the game to change between shot effects.", "LabelWrap");
                    else if (mainShopSelGridInt == 5)
                        GUILayout.Label("Press 9 and 0 in the game to change between badges.", "LabelWrap");
            }

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (!isYourItems)
            {
                if (visibleItemsLength > 0)
                {
                    GUILayout.Space(-15);

                    // After a click, the outcome is chosen in order: not logged in goes to the
                    // login prompt; cameraID and nickID go to the coin-transaction finish state;
                    // otherwise enough coins starts BuyItem, and too few shows the coins prompt.
                    if (GUILayout.Button("Buy Now!", "ButtonBlue", GUILayout.Width(200), GUILayout.Height(50)))
                    {
                        if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
                        {
                            // For cameraID, only the state changes and wwwTimer is reset; unlike
                            // nickID, no coroutine is started from here.
                            if (visibleItems[selectedVisibleItem] == cameraID)
                            {
                                menuState = ShopMenuState.CreateTransactionCoinsFinish;
                                BASManager.instance.wwwTimer = 0;
                            }
                            else if (visibleItems[selectedVisibleItem] == nickID)
                            {
                                StartCoroutine(
                                    BASManager.instance.CreateTransactionCoinsSteam(visibleItems[
                                        selectedVisibleItem]));
                                menuState = ShopMenuState.CreateTransactionCoinsFinish;
                                BASManager.instance.wwwTimer = 0;
                            }
                            else if (coins >= items[visibleItems[selectedVisibleItem]].price)
                            {
                                // The state is set before StartCoroutine, so the coroutine's code
                                // up to its first yield already sees BuyItemFinish.
                                menuState = ShopMenuState.BuyItemFinish;
                                StartCoroutine(BASManager.instance.BuyItem(visibleItems[selectedVisibleItem]));
                            }
                            else
                            {
                                menuState = ShopMenuState.CoinsNeedInfoBuy;
                            }
                        }
                        else
                        {
                            menuState = ShopMenuState.LoginNeedInfoMainShop;
                        }
                    }
                }
            }
            else if (visibleItemsLength > 0)
                if (mainShopSelGridInt == 0)
                {
                    if (visibleItems[selectedVisibleItem] == fullscreenID)
                    {
                        GUILayout.Space(-15);
                        if (GUILayout.Button("Fullscreen Options", GUILayout.Height(50), GUILayout.Width(200)))
                        {
                            menuState = ShopMenuState.FullscreenOptions;
                            // Copies the current settings into the dialog's editable fields so the
                            // options screen opens on the saved values.
                            selectedResolution = currentSelectedResolution;
                            showFullscreenDialog = currentShowFullscreenDialog;
                        }
                    }
                    else if (visibleItems[selectedVisibleItem] == shirtNumberID)
                    {
                        GUILayout.Space(-15);
                        if (GUILayout.Button("Shirt Number Options", GUILayout.Height(50), GUILayout.Width(200)))
                            if (instance.PlayerHasItem(-1, shirtNumberID))
                            {
                                menuState = ShopMenuState.ShirtNumberOptions;
                                selectedShirtNumber = BASManager.instance.basPlayer.currentShirtNumber;
                                // Shirt numbers are kept within 0 to 99; for example, -1 or 150
                                // becomes 0.
                                if (selectedShirtNumber < 0 || selectedShirtNumber > 99)
                                    selectedShirtNumber = 0;
                            }
                    }
                }
                else
                {
                    GUILayout.BeginVertical();
                    GUILayout.Space(10);
                    // An item counts as equipped when the selected id matches the player's current
                    // id for its category; category 4 compares with defaultLookID, and category 6
                    // has no equipped state.
                    if ((mainShopSelGridInt == 1 &&
                         visibleItems[selectedVisibleItem] == BASManager.instance.basPlayer.currentCelebrationID) ||
                        (mainShopSelGridInt == 2 &&
                         visibleItems[selectedVisibleItem] == BASManager.instance.basPlayer.currentShotEffectID) ||
                        (mainShopSelGridInt == 3 &&
                         visibleItems[selectedVisibleItem] == BASManager.instance.basPlayer.currentVisualID) ||
                        (mainShopSelGridInt == 4 && visibleItems[selectedVisibleItem] == instance.defaultLookID) ||
                        (mainShopSelGridInt == 5 &&
                         visibleItems[selectedVisibleItem] == BASManager.instance.basPlayer.currentBadgeID) ||
                        mainShopSelGridInt == 7 &&
                        visibleItems[selectedVisibleItem] == BASManager.instance.basPlayer.currentEmotionID)
                    {
                        GUILayout.Label("You are using this item!", GUILayout.Width(200), GUILayout.Height(50));
                    }
                    else
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Space(-15);
                        if (mainShopSelGridInt == 6)
                        {
                            // Category 6 items are opened through StartShop instead of being used.
                            if (GUILayout.Button("Open Item!", GUILayout.Width(200), GUILayout.Height(50)))
                                StartShop(visibleItems[selectedVisibleItem], true, false);
                        }
                        else if (GUILayout.Button("Use Item!", GUILayout.Width(200), GUILayout.Height(50)))
                        {
                            // When not logged in, the click is ignored without any message.
                            if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
                                UseItem(visibleItems[selectedVisibleItem]);
                        }

                        GUILayout.EndHorizontal();
                    }

                    GUILayout.EndVertical();
                }

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.Space(20);
        }
        else
        {
            // This branch handles a "no item" selection; the 445 px space pushes its button to the
            // bottom of the left pane.
            GUILayout.Space(445);
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Space(-20);
            if (visibleItemsLength > 0)
                if (mainShopSelGridInt != 0)
                {
                    // If nothing is equipped, the current id is -1 and matches a selected -1
                    // entry, so the label shows instead of the button.
                    if ((mainShopSelGridInt == 1 &&
                             visibleItems[selectedVisibleItem] == BASManager.instance.basPlayer.currentCelebrationID) ||
                            (mainShopSelGridInt == 2 &&
                             visibleItems[selectedVisibleItem] == BASManager.instance.basPlayer.currentShotEffectID) ||
                            (mainShopSelGridInt == 3 &&
                             visibleItems[selectedVisibleItem] == BASManager.instance.basPlayer.currentVisualID) ||
                            (mainShopSelGridInt == 4 && visibleItems[selectedVisibleItem] == instance.defaultLookID) ||
                            (mainShopSelGridInt == 5 &&
                             visibleItems[selectedVisibleItem] == BASManager.instance.basPlayer.currentBadgeID) ||
                            mainShopSelGridInt == 7 &&
                            visibleItems[selectedVisibleItem] == BASManager.instance.basPlayer.currentEmotionID)
                        GUILayout.Label("You are using this item!", GUILayout.Width(200), GUILayout.Height(50));
                    else if (GUILayout.Button("Use Item!", GUILayout.Width(200), GUILayout.Height(50)))
                        if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged &&
                            visibleItems[selectedVisibleItem] == -1)
                        {
                            if (mainShopSelGridInt == 1)
                                BASManager.instance.basPlayer.currentCelebrationID = -1;
                            else if (mainShopSelGridInt == 2)
                                BASManager.instance.basPlayer.currentShotEffectID = -1;
                            else if (mainShopSelGridInt == 3)
                                BASManager.instance.basPlayer.currentVisualID = -1;
                            else if (mainShopSelGridInt == 4)
                                ChangeDefaultLook(-1, false);
                            else if (mainShopSelGridInt == 5)
                                BASManager.instance.basPlayer.currentBadgeID = -1;
                            else if (mainShopSelGridInt == 7)
                                BASManager.instance.basPlayer.currentEmotionID = -1;

                            SavePrefs();
                        }
                }

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        GUILayout.EndArea();
        // The right pane starts at x = 450 inside the panel area and is num4 wide.
        GUILayout.BeginArea(new Rect((float) 450, (float) 0, num4, num3 + 10));
        if (!isYourItems) GUI.Box(new Rect(4, 6, 220, 50), string.Empty, "BoxTransparent");
        GUILayout.BeginHorizontal();
        if (!isYourItems) GUILayout.Space(10);

        if (!isYourItems)
        {
            GUILayout.BeginVertical();
            GUILayout.Space(10);
            GUILayout.Label(new GUIContent(CoinsToIcon(coins, false, false)), GUILayout.Width(50), GUILayout.Height(50));
            GUILayout.EndVertical();
            GUILayout.Space(-1);
            GUILayout.BeginVertical();
            GUILayout.Space(15);
            GUILayout.Label("x", "LabelTitle");
            GUILayout.EndVertical();
            GUILayout.Space(8);
            GUILayout.BeginVertical();
            GUILayout.Space(9);
            // Boo's op_Addition joins the empty string with coins to produce the label text.
            GUILayout.Label(RuntimeServices.op_Addition(string.Empty, coins), "LabelCoins2", GUILayout.MaxWidth(135));
            GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical();
            GUILayout.Space(8);
            if (GUILayout.Button("Buy Coins!", "ButtonOrange", GUILayout.Width(140), GUILayout.Height(45)))
                menuState = ShopMenuState.BuyCoins;
            GUILayout.EndVertical();
        }
        else
        {
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical();
            GUILayout.Space(12);
            GUILayout.Label("Your Items", "LabelCoins");
            GUILayout.Space(7);
            GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
        }

        GUILayout.EndHorizontal();
        GUILayout.Space(10);
        if (isYourItems) GUILayout.Space(7);
        GUILayout.Space(-7);
        // num6 keeps the category from before SelectionGrid so that a click this frame can be
        // detected; the grid has 3 columns.
        var num6 = mainShopSelGridInt;
        mainShopSelGridInt = GUILayout.SelectionGrid(mainShopSelGridInt, mainShopSelGridStr, 3, "Button2",
            GUILayout.Height(90));
        // On a category change, the selection and scroll are reset.
        if (num6 != mainShopSelGridInt)
        {
            selectedVisibleItem = 0;
            itemsScrollPosition = 0;
            if (isYourItems)
            {
                // In owned mode, this picks the equipped id for the new category: -1 for category
                // 0, and -2 for category 6 or any unmatched value. StartShop runs only for ids
                // above -1; for example, with currentBadgeID 12, switching to category 5 calls
                // StartShop(12, true, false).
                var num7 = -2;
                var value = mainShopSelGridInt;
                if (value == 0)
                    num7 = -1;
                else if (value == 1)
                    num7 = BASManager.instance.basPlayer.currentCelebrationID;
                else if (value == 2)
                    num7 = BASManager.instance.basPlayer.currentShotEffectID;
                else if (value == 3)
                    num7 = BASManager.instance.basPlayer.currentVisualID;
                else if (value == 4)
                    num7 = instance.defaultLookID;
                else if (value == 5)
                    num7 = BASManager.instance.basPlayer.currentBadgeID;
                else if (value == 7) num7 = BASManager.instance.basPlayer.currentEmotionID;
                if (num7 > -1)
                    StartShop(num7, true, false);
            }
            SetCurrentItemOrders(mainShopSelGridInt);
        }

        GUILayout.Space(-3);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(mainShopSelGridStr[mainShopSelGridInt], "LabelTitleCategory");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        // The list is rebuilt again because the category may have changed in this pass.
        visibleItemsLength = PrepareVisibleItems(isYourItems);
        // The row count is the ceiling of items divided by columns: 10 items with 4 per row gives
        // 10/4 = 2 plus 1 for the remainder, so 3 rows. itemsVisibleWidthCount must be nonzero.
        var num8 = visibleItemsLength/itemsVisibleWidthCount;

        int num9;
        if (visibleItemsLength%itemsVisibleWidthCount == 0)
            num9 = 0;
        else
            num9 = 1;
        var num10 = num8 + num9;
        // The scrollbar appears only when there are more rows than fit; its value is the first
        // visible row, in the range 0 to num10, with a thumb size of itemsVisibleHeightCount.
        // Without a scrollbar, the scroll position is zeroed here, and a category change already
        // zeroed it above.
        if (num10 > itemsVisibleHeightCount)
            itemsScrollPosition = (int) GUI.VerticalScrollbar(
                new Rect((float) (num4 - 20), num5, 20, itemsVisibleHeightCount*itemsPositionHeight - 8),
                itemsScrollPosition,
                itemsVisibleHeightCount, 0, num10);
        else if (num6 == mainShopSelGridInt)
            itemsScrollPosition = 0;

        // The grid area starts num5 px down and is as tall as the visible rows.
        GUILayout.BeginArea(new Rect((float) 0, num5, num4 - 20, itemsVisibleHeightCount*itemsPositionHeight + 8));
        if (visibleItemsLength > 0)
        {
            Rect rect = default(Rect);
            var flag3 = false;
            var rect2 = default(Rect);
            // Draws only the visible window: from the first cell of the scrolled row, for columns
            // times rows cells or up to the end of the list. For example, scroll 2 with 4 columns
            // and 3 rows covers indices 8 to 19.
            num = itemsScrollPosition*itemsVisibleWidthCount;
            for (;
                num < itemsScrollPosition*itemsVisibleWidthCount + itemsVisibleWidthCount*itemsVisibleHeightCount &&
                num < visibleItemsLength && num >= 0;
                num++)
            {
                // The column is num % columns and the row is num / columns minus the scroll; for
                // example, num 9 with 4 columns and scroll 2 lands at column 1, row 0.
                rect = new Rect(num%itemsVisibleWidthCount*itemsPositionWidth + 4,
                    (num/itemsVisibleWidthCount - itemsScrollPosition)*itemsPositionHeight, itemsPositionWidth,
                    itemsPositionHeight);
                // Uses the same rule as the left pane, so a cell shows "NO ITEM" exactly when the
                // detail view would show the no-item branch.
                if ((num >= 1 || mainShopSelGridInt == 0 || mainShopSelGridInt == 6 || !isYourItems) &&
                    visibleItems[num] >= 0)
                {
                    if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged &&
                        coins < items[visibleItems[num]].price && !isYourItems)
                        text = whitePriceColor;
                    else
                        text = whitePriceColor;
                    if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged &&
                        coins < items[visibleItems[num]].prevPrice && !isYourItems)
                        text2 = whitePriceColor;
                    else
                        text2 = whitePriceColor;
                    Texture texture2D = null;
                    var text4 = string.Empty;
                    if (!items[visibleItems[num]].isSecret || isYourItems)
                    {
                        text4 = items[visibleItems[num]].name;
                        texture2D = items[visibleItems[num]].icon;
                    }
                    else
                    {
                        text4 = secretName;
                        texture2D = secretIcon;
                    }

                    // DrawItemSquare receives both the item id and its list index num.
                    DrawItemSquare(new Rect(rect.x, rect.y, rect.width, rect.height), visibleItems[num], num,
                        text4, texture2D, items[visibleItems[num]].price, items[visibleItems[num]].prevPrice,
                        text, 2, items[visibleItems[num]].isPro);
                }
                else
                {
                    GUILayout.BeginArea(new Rect(rect.x, rect.y, rect.width, rect.height));
                    // The && guards mean only one of the two buttons is drawn: the blue style for
                    // the selected slot, the plain style otherwise. Clicking either selects that
                    // index.
                    if (num == selectedVisibleItem && GUILayout.Button("NO ITEM", "ButtonBlueListSelection",
                            GUILayout.Width(rect.width - 10),
                            GUILayout.Height(rect.height - 10)) || num != selectedVisibleItem && GUILayout.Button(
                            "NO ITEM", "ButtonListSelection", GUILayout.Width(rect.width - 10),
                            GUILayout.Height(rect.height - 10))) selectedVisibleItem = num;
                    GUILayout.EndArea();
                }

                // Remembers the equipped item's cell so its frame is drawn after the loop, above
                // all cells; if several cells match, the last one wins.
                if (isYourItems)
                    if ((mainShopSelGridInt == 1 &&
                         visibleItems[num] == BASManager.instance.basPlayer.currentCelebrationID) ||
                        (mainShopSelGridInt == 2 && visibleItems[num] == BASManager.instance.basPlayer.currentShotEffectID) ||
                        (mainShopSelGridInt == 3 && visibleItems[num] == BASManager.instance.basPlayer.currentVisualID) ||
                        (mainShopSelGridInt == 4 && visibleItems[num] == instance.defaultLookID) ||
                        (mainShopSelGridInt == 5 && visibleItems[num] == BASManager.instance.basPlayer.currentBadgeID) ||
                        mainShopSelGridInt == 7 &&
                        visibleItems[num] == BASManager.instance.basPlayer.currentEmotionID)
                    {
                        flag3 = true;
                        rect2 = rect;
                    }
            }

            // Graphics.DrawTexture is issued only on Repaint events, so it draws once per frame
            // rather than on each layout or input event.
            if (Event.current.type.Equals(EventType.Repaint))
                Graphics.DrawTexture(new Rect(-436f, -112.5f, 407f, 303f), whiteSquare, new Rect(0f, 0f, 1f, 1f), 0, 0,
                    0, 0, StaticVariables.HexColorToColor("#FFFFFFFF"));
            if (flag3)
                GUI.DrawTexture(new Rect(rect2.x, rect2.y, rect2.width - 9, rect2.height - 9), frameSelection);
        }

        GUILayout.EndArea();
        GUILayout.EndArea();
        // The preview follows the selected id and is updated after the grid and right pane areas
        // are closed.
        if (visibleItemsLength > 0) ChangeItemPreview(visibleItems[selectedVisibleItem]);
        GUILayout.EndArea();
        GUILayout.BeginArea(new Rect(Screen.width * 0.5f - num2 * 0.5f - 10,
            Screen.height * 0.5f + num3 * 0.5f - 20 + 2, num2 + 10, 50));
        GUILayout.BeginHorizontal();
        // The key count and box buttons appear only for a logged-in player.
        if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
        {
            GUILayout.BeginVertical();
            GUILayout.Label(new GUIContent(goldenKeySmall));
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            GUILayout.Space(7);
            GUILayout.Label(
                StaticVariables.ColorsToHTML(RuntimeServices.op_Addition("x ", BASManager.instance.basPlayer.keyCount),
                    false), "LabelTitle");
            GUILayout.EndVertical();
            // If a box was opened before, Open Again starts the OpenBox coroutine with the
            // player's stored login fields and switches to the OpenBox state. Otherwise, a "Buy a
            // key" button appears only when keyCount is 0.
            if (lastOpenedBoxID >= 0)
            {
                GUILayout.Space(5);
                GUILayout.BeginVertical();
                GUILayout.Space(8);
                if (GUILayout.Button("Open Again", "ButtonOrange3", GUILayout.Height(30), GUILayout.Width(100)))
                {
                    StartCoroutine(BASManager.instance.OpenBox(BASManager.instance.basPlayer.login,
                        BASManager.instance.basPlayer.passwordSha1, true, lastOpenedBoxID));
                    menuState = ShopMenuState.OpenBox;
                }

                GUILayout.EndVertical();
            }
            else
            {
                if (BASManager.instance.basPlayer.keyCount == 0)
                {
                    GUILayout.Space(5);
                    GUILayout.BeginVertical();
                    GUILayout.Space(8);
                    if (GUILayout.Button("Buy a key", "ButtonOrange3", GUILayout.Height(30), GUILayout.Width(100)))
                        GlobalManager.instance.OpenSteamBallStoreMainItems();
                    GUILayout.EndVertical();
                }
            }
        }
        
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
        GUILayout.BeginArea(new Rect(Screen.width * 0.5f - num2 * 0.5f - 10,
            Screen.height * 0.5f + num3 * 0.5f - 20 + 8, num2 + 10, 50));
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Space(170);
        GUILayout.Space(-66);
        // The && guards draw only the button for the current mode; both buttons open the same
        // store page.
        if (!isYourItems && GUILayout.Button("YOUR ITEMS", GUILayout.Width(200), GUILayout.Height(37)) ||
            isYourItems && GUILayout.Button("BUY ITEMS", "ButtonOrange3", GUILayout.Width(100), GUILayout.Height(37)))
            GlobalManager.instance.OpenSteamBallStore();
        if (GUILayout.Button("MARKET", "ButtonOrange3", GUILayout.Width(100), GUILayout.Height(37)))
            GlobalManager.instance.OpenSteamBallMarket();
        if (GUILayout.Button("INVENTORY", "ButtonOrange3", GUILayout.Width(100), GUILayout.Height(37)))
            GlobalManager.instance.OpenSteamBallInventory();

        if (GUILayout.Button("BUY A BOX", "ButtonOrange3", GUILayout.Width(100), GUILayout.Height(37)))
            GlobalManager.instance.OpenSteamBallMarketBoxSearch();

        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();
        // Exit fires on the button or when the Escape key is released.
        if (GUILayout.Button("EXIT", GUILayout.Width(70), GUILayout.Height(37)) || Input.GetKeyUp(KeyCode.Escape))
        {
            DeactivateAllPreviewEffects();
            MuteEffects(currentMuteEffects, true);
            // The state is Off while a game exists and JustOff otherwise.
            if (GameManager.instance != null)
                menuState = ShopMenuState.Off;
            else
                menuState = ShopMenuState.JustOff;
            CloseShopHelper();
            if (GameManager.instance != null)
            {
                // A network client sends its equipped ids to the server with the "AC" RPC, and
                // sends "AE" only once per new item. A host or offline player instead copies the
                // data into local player 0, except during replay playback.
                if (Network.isClient)
                {
                    NetworkManager.instance.networkView1.RPC("AC", RPCMode.Server,
                        BASManager.instance.basPlayer.currentShotEffectID,
                        BASManager.instance.basPlayer.currentCelebrationID,
                        BASManager.instance.basPlayer.currentVisualID, BASManager.instance.basPlayer.currentShirtNumber,
                        BASManager.instance.basPlayer.currentBadgeID);
                    if (hasNewItem)
                    {
                        NetworkManager.instance.networkView1.RPC("AE", RPCMode.Server);
                        hasNewItem = false;
                    }
                }
                else if (!ReplayManager.instance.isPlaying)
                {
                    // Copies the item array element by element into player 0; the target array
                    // must be at least as long as the source.
                    num = 0;
                    for (;
                        num < BASManager.instance.basPlayer.items.Length;
                        num++)
                    {
                        GameManager.instance.players[0].basPlayer.items[num] = BASManager.instance.basPlayer.items[num];
                    }

                    GameManager.instance.ChangeCurrentItemsIDAt(0,
                        BASManager.instance.basPlayer.currentShotEffectID,
                        BASManager.instance.basPlayer.currentCelebrationID,
                        BASManager.instance.basPlayer.currentVisualID, BASManager.instance.basPlayer.currentShirtNumber,
                        BASManager.instance.basPlayer.currentBadgeID, true);
                    GameManager.instance.players[0].basPlayer.proLevel = BASManager.instance.basPlayer.proLevel;
                    GameManager.instance.players[0].basPlayer.proExpDateTime =
                        BASManager.instance.basPlayer.proExpDateTime;
                }
            }
            else
            {
                // Without a game, Application.ExternalCall invokes the hosting web page's ShowDiv
                // function with these arguments.
                Application.ExternalCall("ShowDiv", "divLoad", 1);
            }

            // Cleared on every exit path, including those that send no RPC.
            hasNewItem = false;
        }

        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
}
