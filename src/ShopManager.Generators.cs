public partial class ShopManager : UnityEngine.MonoBehaviour
{
	internal sealed partial class PromoPreviewGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForEndOfFrame>
	{
		internal sealed partial class PromoPreviewEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForEndOfFrame>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Runs one OnGUI pass of the promo panel as a Boo generator state machine. State 0
			/// draws either the double-coins banner or the current promo item. Any action that must
			/// follow the GUI pass is deferred with Yield(n, WaitForEndOfFrame), which records
			/// state n so that the next call runs case n at the end of the frame. Each case that
			/// falls through ends with YieldDefault(1) and returns false, and state 1, like any
			/// unknown state, reaches default and returns false.
			/// </summary>
			public override bool MoveNext ()
			{
				switch (_state)
				{
				case 0:
					// Every panel rect starts at Screen.width/2 - 384 and Screen.height/2 - 224
					// and adds these offsets. On a 960x600 screen the promo corner lands at (480 -
					// 384 + 498, 300 - 224 + 0.5 + 26) = (594, 102.5).
					offsetX = 498;
					offsetY = 26;
					// The double-coins banner wins only while the fullscreenID item is priced
					// exactly 2 and the preview timer is below 7. Otherwise the promo item is
					// drawn, but only if the promo list is non-empty.
					if (shop.items [ShopManager.fullscreenID].price == 2 && !(shop.doubleCoinsPreviewTimer >= 7f)) {
						doubleCoinsRect = new UnityEngine.Rect (UnityEngine.Screen.width * 0.5f - 384 + offsetX, UnityEngine.Screen.height * 0.5f - 224 + 0.5f + offsetY, shop.shopPromo.width * 0.83f - 0.5f, shop.shopPromo.height * 0.83f - 0.5f);
						// Graphics.DrawTexture is called only on Repaint events, because OnGUI
						// also runs for layout and input events. A country code of "pl" selects
						// the doubleCoinsPL texture.
						if (UnityEngine.Event.current.type.Equals (UnityEngine.EventType.Repaint))
							if (StaticVariables.countryCode == "pl")
								UnityEngine.Graphics.DrawTexture (doubleCoinsRect, shop.doubleCoinsPL, new UnityEngine.Rect (0, 0, 1, 1), 0, 0, 0, 0);
							else
								UnityEngine.Graphics.DrawTexture (doubleCoinsRect, shop.doubleCoins, new UnityEngine.Rect (0, 0, 1, 1), 0, 0, 0, 0);
						// Reset on every pass. The press is acted on only outside Repaint, and it
						// is deferred to state 2 so that the shop switch happens after this GUI
						// pass finishes.
						buyCoinsPressed = false;
						UnityEngine.GUILayout.BeginArea (new UnityEngine.Rect (doubleCoinsRect.x, doubleCoinsRect.y + doubleCoinsRect.height + 20, doubleCoinsRect.width, 150));
						UnityEngine.GUILayout.BeginHorizontal (new UnityEngine.GUILayoutOption[] {});
						UnityEngine.GUILayout.FlexibleSpace ();
						if (UnityEngine.GUILayout.Button ("Buy Coins!", "ButtonOrange", new UnityEngine.GUILayoutOption[] {UnityEngine.GUILayout.Width (200), UnityEngine.GUILayout.Height (50)}))
							buyCoinsPressed = true;
						UnityEngine.GUILayout.FlexibleSpace ();
						UnityEngine.GUILayout.EndHorizontal ();
						UnityEngine.GUILayout.EndArea ();
						if (buyCoinsPressed && !UnityEngine.Event.current.type.Equals (UnityEngine.EventType.Repaint)) {
							RefreshShopInfo ();
							return Yield (2, new UnityEngine.WaitForEndOfFrame ());
						}
						// A click on the banner itself goes straight to state 3, which opens coin
						// buying without the extra click test that state 2 repeats.
						if (IsPromoClicked (doubleCoinsRect)) {
							RefreshShopInfo ();
							return Yield (3, new UnityEngine.WaitForEndOfFrame ());
						}
					} else if (ShopManager.instance.promoItemsLength > 0) {
						isOnSale = false;
						// The item counts as on sale when it has a positive previous price, its
						// price does not exceed that previous price, and its promo end time is
						// still later than the server time.
						if (shop.items [shop.promoItems [shop.promoItemID]].prevPrice > 0 && shop.items [shop.promoItems [shop.promoItemID]].price <= shop.items [shop.promoItems [shop.promoItemID]].prevPrice && !(shop.items [shop.promoItems [shop.promoItemID]].promoEndTime <= BASManager.instance.serverTime))
							isOnSale = true;
						priceColor = null;
						prevPriceColor = null;
						price = shop.items [shop.promoItems [shop.promoItemID]].price;
						prevPrice = shop.items [shop.promoItems [shop.promoItemID]].prevPrice;
						if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && shop.coins < price)
							priceColor = shop.whitePriceColor;
						else
							priceColor = shop.whitePriceColor;
						if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && shop.coins < prevPrice)
							prevPriceColor = shop.whitePriceColor;
						else
							prevPriceColor = shop.whitePriceColor;
						// A solid backing square is drawn behind the area where the 3D model
						// renders.
						if (UnityEngine.Event.current.type.Equals (UnityEngine.EventType.Repaint))
							UnityEngine.Graphics.DrawTexture (new UnityEngine.Rect (UnityEngine.Screen.width * 0.5f - 384 + offsetX - 2, UnityEngine.Screen.height * 0.5f - 224 - 1.5f + offsetY, 338.5f, 253), shop.whiteSquare, new UnityEngine.Rect (0, 0, 1, 1), 0, 0, 0, 0, StaticVariables.HexColorToColor ("#000000FF"));
						// The 3D item preview is drawn at the same top-left corner as the promo
						// rect promoItemRect below, so the rendered model lines up with the panel.
						shop.ChangeItemPreview (shop.promoItems [shop.promoItemID], true, new UnityEngine.Vector2 (UnityEngine.Screen.width * 0.5f - 384 + offsetX, UnityEngine.Screen.height * 0.5f - 224 + 0.5f + offsetY));
						if (shop.previewCamera.gameObject.active) {
							// The camera viewport is normalised, with its origin at the
							// bottom-left, so y counts up from the bottom. On a 960x600 screen the
							// viewport is x = 594/960 ≈ 0.619, y = (300 - 26 - 26)/600 ≈ 0.413,
							// width = 0.42 * 1 * 0.83 ≈ 0.349 and height = 0.5 * 1 * 0.83 = 0.415.
							shop.previewCamera.rect = new UnityEngine.Rect ((UnityEngine.Screen.width * 0.5f - 384 + offsetX) / UnityEngine.Screen.width, (UnityEngine.Screen.height * 0.5f - 26 - offsetY) / UnityEngine.Screen.height, 0.42f * (960f / UnityEngine.Screen.width) * 0.83f, 0.5f * (600f / UnityEngine.Screen.height) * 0.83f);
							shop.previewCamera.Render ();
						}
						promoItemRect = new UnityEngine.Rect (UnityEngine.Screen.width * 0.5f - 384 + offsetX, UnityEngine.Screen.height * 0.5f - 224 + 0.5f + offsetY, shop.shopPromo.width * 0.83f - 0.5f, shop.shopPromo.height * 0.83f - 0.5f);
						// Badge items get an extra badge overlay in the same square, but secret
						// badges do not.
						if (shop.items [shop.promoItems [shop.promoItemID]].type == ItemType.Badge && !shop.items [shop.promoItems [shop.promoItemID]].isSecret)
							shop.DrawBadgePreview (new UnityEngine.Rect (UnityEngine.Screen.width * 0.5f - 384 + offsetX - 2, UnityEngine.Screen.height * 0.5f - 224 - 1.5f + offsetY, 338.5f, 253), new UnityEngine.Vector2 (64.5f, 106), shop.promoItems [shop.promoItemID], true);
						isCrazyOffer = false;
						// Same sale test as isOnSale, plus a non-negative price. Only a discounted item
						// can count as a crazy offer, which switches in the orange background and
						// the orange button.
						if (shop.items [shop.promoItems [shop.promoItemID]].prevPrice > 0 && shop.items [shop.promoItems [shop.promoItemID]].price >= 0 && shop.items [shop.promoItems [shop.promoItemID]].price <= shop.items [shop.promoItems [shop.promoItemID]].prevPrice && !(shop.items [shop.promoItems [shop.promoItemID]].promoEndTime <= BASManager.instance.serverTime)) {
							shop.DrawPromoSquare (promoItemRect, shop.promoItems [shop.promoItemID], true);
							if (shop.IsItemCrazyOffer (shop.promoItems [shop.promoItemID]))
								isCrazyOffer = true;
						}
						// Without a crazy offer, a transparent title strip sits 43 px above the
						// panel. With one, the crazy-offer background texture replaces it and is
						// drawn only on Repaint.
						if (!isCrazyOffer)
							UnityEngine.GUI.Box (new UnityEngine.Rect (promoItemRect.x - 2, promoItemRect.y - 43, promoItemRect.width + 4, 35), string.Empty, "BoxTransparent");
						if (isCrazyOffer && UnityEngine.Event.current.type.Equals (UnityEngine.EventType.Repaint))
							UnityEngine.Graphics.DrawTexture (new UnityEngine.Rect (UnityEngine.Screen.width * 0.5f - 392 + offsetX - 2, UnityEngine.Screen.height * 0.5f - 325 - 1.5f + offsetY, shop.crazyOfferBG.width, shop.crazyOfferBG.height), shop.crazyOfferBG, new UnityEngine.Rect (0, 0, 1, 1), 0, 0, 0, 0);
						UnityEngine.GUILayout.BeginArea (new UnityEngine.Rect (promoItemRect.x, promoItemRect.y - 40, promoItemRect.width, 50));
						// Secret items show shop.secretName instead of their real name.
						if (!shop.items [shop.promoItems [shop.promoItemID]].isSecret)
							UnityEngine.GUILayout.Label (StaticVariables.AddHTMLColor (shop.items [shop.promoItems [shop.promoItemID]].name, priceColor), "LabelTitle", new UnityEngine.GUILayoutOption[] {});
						else
							UnityEngine.GUILayout.Label (StaticVariables.AddHTMLColor (shop.secretName, priceColor), "LabelTitle", new UnityEngine.GUILayoutOption[] {});
						UnityEngine.GUILayout.EndArea ();
						// Secret items use category index 6, and other items use their ItemType
						// value. Category 0 draws no category strip, and any other value indexes
						// mainShopSelGridStr.
						category = default(int);
						if (shop.items [shop.promoItems [shop.promoItemID]].isSecret)
							category = 6;
						else
							category = (int)shop.items [shop.promoItems [shop.promoItemID]].type;
						if (category > 0) {
							UnityEngine.GUI.Box (new UnityEngine.Rect (promoItemRect.x + 110, promoItemRect.y + promoItemRect.height - 38, promoItemRect.width - 220, 25), string.Empty, "BoxBlack");
							UnityEngine.GUILayout.BeginArea (new UnityEngine.Rect (promoItemRect.x, promoItemRect.y + promoItemRect.height - 35, promoItemRect.width, 50));
							UnityEngine.GUILayout.Label (shop.mainShopSelGridStr[category], "LabelTitleMini", new UnityEngine.GUILayoutOption[] {});
							UnityEngine.GUILayout.EndArea ();
						}
						UnityEngine.GUILayout.BeginArea (new UnityEngine.Rect (promoItemRect.x + 20, promoItemRect.y + promoItemRect.height - 15, promoItemRect.width - 15, 300));
						// Only items without an active sale get a 15 px spacer above the price
						// drawn by DrawBigPrice.
						if (shop.items [shop.promoItems [shop.promoItemID]].prevPrice > 0 && shop.items [shop.promoItems [shop.promoItemID]].price <= shop.items [shop.promoItems [shop.promoItemID]].prevPrice && !(shop.items [shop.promoItems [shop.promoItemID]].promoEndTime <= BASManager.instance.serverTime)) {
						} else {
							UnityEngine.GUILayout.BeginVertical (new UnityEngine.GUILayoutOption[] {});
							UnityEngine.GUILayout.Space (15);
							UnityEngine.GUILayout.EndVertical ();
						}
						shop.DrawBigPrice (shop.promoItems [shop.promoItemID], priceColor, prevPriceColor, true);
						UnityEngine.GUILayout.EndArea ();
						UnityEngine.GUILayout.BeginArea (new UnityEngine.Rect (promoItemRect.x, promoItemRect.y + promoItemRect.height + 60, promoItemRect.width, 150));
						UnityEngine.GUILayout.BeginHorizontal (new UnityEngine.GUILayoutOption[] {});
						UnityEngine.GUILayout.FlexibleSpace ();
						buyButtonStyle = "Button";
						if (isCrazyOffer)
							buyButtonStyle = "ButtonOrange";
						// A press while logged out only switches to the login notice. When logged
						// in, the cameraID item only moves to CreateTransactionCoinsFinish, and
						// the nickID item also starts the Steam coin transaction. Any other item
						// is bought when coins cover its price; otherwise the state changes to
						// CoinsNeedInfoBuy. Both transaction paths reset wwwTimer to 0.
						if (UnityEngine.GUILayout.Button ("Buy Now!", buyButtonStyle, new UnityEngine.GUILayoutOption[] {UnityEngine.GUILayout.Width (200), UnityEngine.GUILayout.Height (50)}))
							if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
								if (shop.promoItems [shop.promoItemID] == ShopManager.cameraID) {
									shop.menuState = ShopMenuState.CreateTransactionCoinsFinish;
									BASManager.instance.wwwTimer = 0;
								} else if (shop.promoItems [shop.promoItemID] == ShopManager.nickID) {
									shop.StartCoroutine (BASManager.instance.CreateTransactionCoinsSteam (shop.promoItems [shop.promoItemID]));
									shop.menuState = ShopMenuState.CreateTransactionCoinsFinish;
									BASManager.instance.wwwTimer = 0;
								} else if (shop.coins >= shop.items [shop.promoItems [shop.promoItemID]].price) {
									shop.menuState = ShopMenuState.BuyItemFinish;
									shop.StartCoroutine (BASManager.instance.BuyItem (shop.promoItems [shop.promoItemID]));
								} else
									shop.menuState = ShopMenuState.CoinsNeedInfoBuy;
							else
								shop.menuState = ShopMenuState.LoginNeedInfoMainShop;
						UnityEngine.GUILayout.FlexibleSpace ();
						UnityEngine.GUILayout.EndHorizontal ();
						UnityEngine.GUILayout.EndArea ();
						// A click on the promo panel defers to state 4, which reopens the shop
						// focused on this item.
						if (IsPromoClicked (promoItemRect)) {
							RefreshShopInfo ();
							return Yield (4, new UnityEngine.WaitForEndOfFrame ());
						}
					}
					break;
				// Reached one frame-end after Buy Coins was pressed. If the banner also reports a
				// click, the machine yields again to state 3, so OpenBuyCoins runs a second time
				// one frame later.
				case 2:
					OpenBuyCoins ();
					if (IsPromoClicked (doubleCoinsRect)) {
						RefreshShopInfo ();
						return Yield (3, new UnityEngine.WaitForEndOfFrame ());
					}
					break;
				case 3:
					OpenBuyCoins ();
					break;
				// Opens the shop on the promo item, then calls the hosting page's ShowDiv function
				// with "divLoad" and 0.
				case 4:
					shop.StartShop (shop.promoItems [shop.promoItemID], false, false);
					UnityEngine.Application.ExternalCall ("ShowDiv", new object[] {"divLoad", 0});
					break;
				default:
					return false;
				}
				YieldDefault (1);
				return false;
			}
			
			/// <summary>
			/// Item info is re-requested only after a failed fetch, and the coin-purchase check is
			/// run only for a logged-in player.
			/// </summary>
			private void RefreshShopInfo ()
			{
				if (BASManager.instance.getShopItemsInfoFinishStatus == GetShopItemsInfoFinishStatus.Error)
					shop.StartCoroutine (BASManager.instance.GetShopItemsInfo ());
				if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
					shop.StartCoroutine (BASManager.instance.CheckBuyCoins (false));
			}
			
			/// <summary>
			/// menuState is assigned after StartShop returns, so BuyCoins is the state left in
			/// place whatever StartShop sets.
			/// </summary>
			private void OpenBuyCoins ()
			{
				shop.StartShop (-1, false, false);
				shop.menuState = ShopMenuState.BuyCoins;
				UnityEngine.Application.ExternalCall ("ShowDiv", new object[] {"divLoad", 0});
			}
			
			/// <summary>
			/// A click here means a left-button release inside the rect moved down by 143 px.
			/// Repaint events are excluded, so a click is never acted on during drawing.
			/// </summary>
			private bool IsPromoClicked (UnityEngine.Rect rect)
			{
				return UnityEngine.Input.GetMouseButtonUp (0) && new UnityEngine.Rect (rect.x, rect.y + 143, rect.width, rect.height).Contains (UnityEngine.Input.mousePosition) && !UnityEngine.Event.current.type.Equals (UnityEngine.EventType.Repaint);
			}
		}
	}
	
	/// <summary>
	/// Wraps a one-frame-delayed StartShop(itemId, false, false) call so that it can run as a Unity
	/// coroutine.
	/// </summary>
	[System.Serializable]
	internal sealed class StartShopGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal int itemId;
		
		internal ShopManager shop;
		
		public StartShopGenerator (int id, ShopManager self_)
		{
			itemId = id;
			shop = self_;
		}
		
		/// <summary>
		/// Each enumeration builds a fresh enumerator from the stored id and shop, so the generator
		/// can be started more than once.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator ()
		{
			return new ShopManager.StartShopGenerator.StartShopEnumerator (itemId, shop);
		}
		
		[System.Serializable]
		internal sealed class StartShopEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal int itemId;
			
			internal ShopManager shop;
			
			public StartShopEnumerator (int id, ShopManager self_)
			{
				itemId = id;
				shop = self_;
			}
			
			/// <summary>
			/// The first call yields null and moves to state 2, which makes a Unity coroutine wait
			/// one frame. The second call opens the shop and ends the sequence, and any later call
			/// returns false.
			/// </summary>
			public override bool MoveNext ()
			{
				switch (_state)
				{
				case 0:
					return YieldDefault (2);
				case 2:
					shop.StartShop (itemId, false, false);
					YieldDefault (1);
					return false;
				default:
					return false;
				}
			}
		}
	}
	
	/// <summary>
	/// Same one-frame delay as StartShopGenerator, but it calls StartShop with true as its second
	/// argument.
	/// </summary>
	[System.Serializable]
	internal sealed class StartShopPreviewGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal int itemId;
		
		internal ShopManager shop;
		
		public StartShopPreviewGenerator (int id, ShopManager self_)
		{
			itemId = id;
			shop = self_;
		}
		
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator ()
		{
			return new ShopManager.StartShopPreviewGenerator.StartShopPreviewEnumerator (itemId, shop);
		}
		
		[System.Serializable]
		internal sealed class StartShopPreviewEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal int itemId;
			
			internal ShopManager shop;
			
			public StartShopPreviewEnumerator (int id, ShopManager self_)
			{
				itemId = id;
				shop = self_;
			}
			
			public override bool MoveNext ()
			{
				switch (_state)
				{
				case 0:
					return YieldDefault (2);
				case 2:
					shop.StartShop (itemId, true, false);
					YieldDefault (1);
					return false;
				default:
					return false;
				}
			}
		}
	}
}
