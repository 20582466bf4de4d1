public partial class ShopManager : UnityEngine.MonoBehaviour
{
	internal sealed partial class PromoPreviewGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForEndOfFrame>
	{
		internal sealed partial class PromoPreviewEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForEndOfFrame>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Runs the promo panel once per OnGUI pass. State 0 draws either the double-coins
			/// offer or the current promo item. A buy or promo click yields one WaitForEndOfFrame
			/// (states 2, 3, 4), so the shop opens after this frame's GUI work finishes.
			/// </summary>
			public override bool MoveNext ()
			{
				switch (_state)
				{
				case 0:
					aoh = 498;
					aoi = 26;
					// The double-coins offer shows only while the fullscreen item's price is 2 and
					// the preview timer is under 7 seconds. Otherwise the rotating promo item is
					// shown, if any exist.
					if (aou.items [ShopManager.fullscreenID].price == 2 && !(aou.doubleCoinsPreviewTimer >= 7f)) {
						aoj = new UnityEngine.Rect (UnityEngine.Screen.width * 0.5f - 384 + aoh, UnityEngine.Screen.height * 0.5f - 224 + 0.5f + aoi, aou.shopPromo.width * 0.83f - 0.5f, aou.shopPromo.height * 0.83f - 0.5f);
						// Graphics.DrawTexture only draws correctly during Repaint, so the draw is
						// skipped on layout and input events.
						if (UnityEngine.Event.current.type.Equals (UnityEngine.EventType.Repaint))
							if (StaticVariables.countryCode == "pl")
								UnityEngine.Graphics.DrawTexture (aoj, aou.doubleCoinsPL, new UnityEngine.Rect (0, 0, 1, 1), 0, 0, 0, 0);
							else
								UnityEngine.Graphics.DrawTexture (aoj, aou.doubleCoins, new UnityEngine.Rect (0, 0, 1, 1), 0, 0, 0, 0);
						aok = false;
						UnityEngine.GUILayout.BeginArea (new UnityEngine.Rect (aoj.x, aoj.y + aoj.height + 20, aoj.width, 150));
						UnityEngine.GUILayout.BeginHorizontal (new UnityEngine.GUILayoutOption[] {});
						UnityEngine.GUILayout.FlexibleSpace ();
						if (UnityEngine.GUILayout.Button ("Buy Coins!", "ButtonOrange", new UnityEngine.GUILayoutOption[] {UnityEngine.GUILayout.Width (200), UnityEngine.GUILayout.Height (50)}))
							aok = true;
						UnityEngine.GUILayout.FlexibleSpace ();
						UnityEngine.GUILayout.EndHorizontal ();
						UnityEngine.GUILayout.EndArea ();
						// Button presses are acted on only outside Repaint, so a click opens the
						// shop once and not again while the frame repaints.
						if (aok && !UnityEngine.Event.current.type.Equals (UnityEngine.EventType.Repaint)) {
							RefreshShopInfo ();
							// Resumes at state 2, which opens the buy-coins screen and still
							// checks for a click on the promo image in the same step.
							return Yield (2, new UnityEngine.WaitForEndOfFrame ());
						}
						if (IsPromoClicked (aoj)) {
							RefreshShopInfo ();
							return Yield (3, new UnityEngine.WaitForEndOfFrame ());
						}
					} else if (ShopManager.instance.promoItemsLength > 0) {
						aol = false;
						// The sale look applies only when a previous price exists, the current
						// price is not above it, and the promo has not yet ended by server time.
						if (aou.items [aou.promoItems [aou.promoItemID]].prevPrice > 0 && aou.items [aou.promoItems [aou.promoItemID]].price <= aou.items [aou.promoItems [aou.promoItemID]].prevPrice && !(aou.items [aou.promoItems [aou.promoItemID]].promoEndTime <= BASManager.instance.serverTime))
							aol = true;
						aom = null;
						aon = null;
						aoo = aou.items [aou.promoItems [aou.promoItemID]].price;
						aop = aou.items [aou.promoItems [aou.promoItemID]].prevPrice;
						// Both branches pick the same colour, so the price stays white whether or
						// not the player can afford it.
						if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && aou.coins < aoo)
							aom = aou.whitePriceColor;
						else
							aom = aou.whitePriceColor;
						if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && aou.coins < aop)
							aon = aou.whitePriceColor;
						else
							aon = aou.whitePriceColor;
						if (UnityEngine.Event.current.type.Equals (UnityEngine.EventType.Repaint))
							UnityEngine.Graphics.DrawTexture (new UnityEngine.Rect (UnityEngine.Screen.width * 0.5f - 384 + aoh - 2, UnityEngine.Screen.height * 0.5f - 224 - 1.5f + aoi, 338.5f, 253), aou.whiteSquare, new UnityEngine.Rect (0, 0, 1, 1), 0, 0, 0, 0, StaticVariables.HexColorToColor ("#000000FF"));
						// The 3D item preview is drawn at the same top-left corner as the promo
						// rect aoq below, so the rendered model lines up with the panel.
						aou.ChangeItemPreview (aou.promoItems [aou.promoItemID], true, new UnityEngine.Vector2 (UnityEngine.Screen.width * 0.5f - 384 + aoh, UnityEngine.Screen.height * 0.5f - 224 + 0.5f + aoi));
						if (aou.previewCamera.gameObject.active) {
							// Camera rects are normalised and start at the bottom-left, so y is
							// flipped from GUI space. The size scales a 960x600 layout by 0.83.
							// For example, on a 1920-wide screen the width is 0.42 * 0.5 * 0.83,
							// which is about 0.174.
							aou.previewCamera.rect = new UnityEngine.Rect ((UnityEngine.Screen.width * 0.5f - 384 + aoh) / UnityEngine.Screen.width, (UnityEngine.Screen.height * 0.5f - 26 - aoi) / UnityEngine.Screen.height, 0.42f * (960f / UnityEngine.Screen.width) * 0.83f, 0.5f * (600f / UnityEngine.Screen.height) * 0.83f);
							aou.previewCamera.Render ();
						}
						aoq = new UnityEngine.Rect (UnityEngine.Screen.width * 0.5f - 384 + aoh, UnityEngine.Screen.height * 0.5f - 224 + 0.5f + aoi, aou.shopPromo.width * 0.83f - 0.5f, aou.shopPromo.height * 0.83f - 0.5f);
						if (aou.items [aou.promoItems [aou.promoItemID]].type == ItemType.Badge && !aou.items [aou.promoItems [aou.promoItemID]].isSecret)
							aou.DrawBadgePreview (new UnityEngine.Rect (UnityEngine.Screen.width * 0.5f - 384 + aoh - 2, UnityEngine.Screen.height * 0.5f - 224 - 1.5f + aoi, 338.5f, 253), new UnityEngine.Vector2 (64.5f, 106), aou.promoItems [aou.promoItemID], true);
						aor = false;
						// Same sale test as aol, plus a non-negative price. Only a discounted item
						// can count as a crazy offer, which switches in the orange background and
						// the orange button.
						if (aou.items [aou.promoItems [aou.promoItemID]].prevPrice > 0 && aou.items [aou.promoItems [aou.promoItemID]].price >= 0 && aou.items [aou.promoItems [aou.promoItemID]].price <= aou.items [aou.promoItems [aou.promoItemID]].prevPrice && !(aou.items [aou.promoItems [aou.promoItemID]].promoEndTime <= BASManager.instance.serverTime)) {
							aou.DrawPromoSquare (aoq, aou.promoItems [aou.promoItemID], true);
							if (aou.IsItemCrazyOffer (aou.promoItems [aou.promoItemID]))
								aor = true;
						}
						if (!aor)
							UnityEngine.GUI.Box (new UnityEngine.Rect (aoq.x - 2, aoq.y - 43, aoq.width + 4, 35), string.Empty, "BoxTransparent");
						if (aor && UnityEngine.Event.current.type.Equals (UnityEngine.EventType.Repaint))
							UnityEngine.Graphics.DrawTexture (new UnityEngine.Rect (UnityEngine.Screen.width * 0.5f - 392 + aoh - 2, UnityEngine.Screen.height * 0.5f - 325 - 1.5f + aoi, aou.crazyOfferBG.width, aou.crazyOfferBG.height), aou.crazyOfferBG, new UnityEngine.Rect (0, 0, 1, 1), 0, 0, 0, 0);
						UnityEngine.GUILayout.BeginArea (new UnityEngine.Rect (aoq.x, aoq.y - 40, aoq.width, 50));
						if (!aou.items [aou.promoItems [aou.promoItemID]].isSecret)
							UnityEngine.GUILayout.Label (StaticVariables.AddHTMLColor (aou.items [aou.promoItems [aou.promoItemID]].name, aom), "LabelTitle", new UnityEngine.GUILayoutOption[] {});
						else
							UnityEngine.GUILayout.Label (StaticVariables.AddHTMLColor (aou.secretName, aom), "LabelTitle", new UnityEngine.GUILayoutOption[] {});
						UnityEngine.GUILayout.EndArea ();
						aos = default(int);
						// Secret items use category index 6 so their real type stays hidden. Index
						// 0 gets no category label.
						if (aou.items [aou.promoItems [aou.promoItemID]].isSecret)
							aos = 6;
						else
							aos = (int)aou.items [aou.promoItems [aou.promoItemID]].type;
						if (aos > 0) {
							UnityEngine.GUI.Box (new UnityEngine.Rect (aoq.x + 110, aoq.y + aoq.height - 38, aoq.width - 220, 25), string.Empty, "BoxBlack");
							UnityEngine.GUILayout.BeginArea (new UnityEngine.Rect (aoq.x, aoq.y + aoq.height - 35, aoq.width, 50));
							UnityEngine.GUILayout.Label (aou.mainShopSelGridStr[aos], "LabelTitleMini", new UnityEngine.GUILayoutOption[] {});
							UnityEngine.GUILayout.EndArea ();
						}
						UnityEngine.GUILayout.BeginArea (new UnityEngine.Rect (aoq.x + 20, aoq.y + aoq.height - 15, aoq.width - 15, 300));
						// A discounted item draws its own old price, so the empty branch is
						// intentional. The 15px spacer only pads items without a sale, keeping the
						// big price at the same height.
						if (aou.items [aou.promoItems [aou.promoItemID]].prevPrice > 0 && aou.items [aou.promoItems [aou.promoItemID]].price <= aou.items [aou.promoItems [aou.promoItemID]].prevPrice && !(aou.items [aou.promoItems [aou.promoItemID]].promoEndTime <= BASManager.instance.serverTime)) {
						} else {
							UnityEngine.GUILayout.BeginVertical (new UnityEngine.GUILayoutOption[] {});
							UnityEngine.GUILayout.Space (15);
							UnityEngine.GUILayout.EndVertical ();
						}
						aou.DrawBigPrice (aou.promoItems [aou.promoItemID], aom, aon, true);
						UnityEngine.GUILayout.EndArea ();
						UnityEngine.GUILayout.BeginArea (new UnityEngine.Rect (aoq.x, aoq.y + aoq.height + 60, aoq.width, 150));
						UnityEngine.GUILayout.BeginHorizontal (new UnityEngine.GUILayoutOption[] {});
						UnityEngine.GUILayout.FlexibleSpace ();
						aot = "Button";
						if (aor)
							aot = "ButtonOrange";
						// Item cameraID only switches to the coins-transaction finish state.
						// nickID also starts the Steam coins transaction. Any other item is bought
						// with coins if the balance covers the price, otherwise the player is sent
						// to the need-coins screen. Logged-out players always get the login
						// prompt.
						if (UnityEngine.GUILayout.Button ("Buy Now!", aot, new UnityEngine.GUILayoutOption[] {UnityEngine.GUILayout.Width (200), UnityEngine.GUILayout.Height (50)}))
							if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
								if (aou.promoItems [aou.promoItemID] == ShopManager.cameraID) {
									aou.menuState = ShopMenuState.CreateTransactionCoinsFinish;
									BASManager.instance.wwwTimer = 0;
								} else if (aou.promoItems [aou.promoItemID] == ShopManager.nickID) {
									aou.StartCoroutine (BASManager.instance.CreateTransactionCoinsSteam (aou.promoItems [aou.promoItemID]));
									aou.menuState = ShopMenuState.CreateTransactionCoinsFinish;
									BASManager.instance.wwwTimer = 0;
								} else if (aou.coins >= aou.items [aou.promoItems [aou.promoItemID]].price) {
									aou.menuState = ShopMenuState.BuyItemFinish;
									aou.StartCoroutine (BASManager.instance.BuyItem (aou.promoItems [aou.promoItemID]));
								} else
									aou.menuState = ShopMenuState.CoinsNeedInfoBuy;
							else
								aou.menuState = ShopMenuState.LoginNeedInfoMainShop;
						UnityEngine.GUILayout.FlexibleSpace ();
						UnityEngine.GUILayout.EndHorizontal ();
						UnityEngine.GUILayout.EndArea ();
						if (IsPromoClicked (aoq)) {
							RefreshShopInfo ();
							return Yield (4, new UnityEngine.WaitForEndOfFrame ());
						}
					}
					break;
				case 2:
					OpenBuyCoins ();
					if (IsPromoClicked (aoj)) {
						RefreshShopInfo ();
						return Yield (3, new UnityEngine.WaitForEndOfFrame ());
					}
					break;
				case 3:
					OpenBuyCoins ();
					break;
				case 4:
					// Opens the shop on the promo item after the frame ends, then calls the page's
					// ShowDiv through Application.ExternalCall.
					aou.StartShop (aou.promoItems [aou.promoItemID], false, false);
					UnityEngine.Application.ExternalCall ("ShowDiv", new object[] {"divLoad", 0});
					break;
				default:
					return false;
				}
				YieldDefault (1);
				return false;
			}
			
			private void RefreshShopInfo ()
			{
				// Retries loading shop info only if the last fetch failed. The coin balance is
				// refreshed only for logged-in players.
				if (BASManager.instance.getShopItemsInfoFinishStatus == GetShopItemsInfoFinishStatus.Error)
					aou.StartCoroutine (BASManager.instance.GetShopItemsInfo ());
				if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
					aou.StartCoroutine (BASManager.instance.CheckBuyCoins (false));
			}
			
			private void OpenBuyCoins ()
			{
				aou.StartShop (-1, false, false);
				aou.menuState = ShopMenuState.BuyCoins;
				UnityEngine.Application.ExternalCall ("ShowDiv", new object[] {"divLoad", 0});
			}
			
			private bool IsPromoClicked (UnityEngine.Rect rect)
			{
				// The hit rect is shifted down 143px before testing against Input.mousePosition,
				// which counts y from the bottom of the screen. Repaint is excluded so one release
				// counts once.
				return UnityEngine.Input.GetMouseButtonUp (0) && new UnityEngine.Rect (rect.x, rect.y + 143, rect.width, rect.height).Contains (UnityEngine.Input.mousePosition) && !UnityEngine.Event.current.type.Equals (UnityEngine.EventType.Repaint);
			}
		}
	}
	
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
			
			public override bool MoveNext ()
			{
				switch (_state)
				{
				// Waits one frame before opening the shop, so StartShop runs on the next frame
				// rather than inside the caller's frame.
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
					// Same one-frame delay as StartShopEnumerator, but opens the shop in preview
					// mode (second argument true).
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
