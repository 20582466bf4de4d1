using System.Collections;
using UnityEngine;


public partial class BASManager : MonoBehaviour {
	private IEnumerator _GetShopItemsInfo() {
		// On a dedicated instance the whole fetch is skipped, so neither the status nor the item
		// data changes.
		if (!GlobalManager.instance.isDedicated) {
			Debug.Log("GetShopItemsInfo()");

			BAS_ErrorCode = BASErrorCode.Null;

			getShopItemsInfoFinishStatus = GetShopItemsInfoFinishStatus.Getting;

			// The two random numbers in the query make each URL differ between calls.
			var url = basSystemPath + "?o=20&rnd=" + Random.Range(1, 100000) + "_" + Random.Range(1, 100000) + "&ver=" + version;
			var form = new WWWForm();
			form.AddBinaryData("binary", new byte[1]);

			WWW wwwGetShopItemsInfo;
			wwwGetShopItemsInfo = new WWW(url, form);
			yield return wwwGetShopItemsInfo;
			if (wwwGetShopItemsInfo.error != null) {
				BAS_ErrorCode |= BASErrorCode.WWWFail;
				Debug.Log("GetShopItemsInfo ERROR: " + wwwGetShopItemsInfo.error);
				getShopItemsInfoFinishStatus = GetShopItemsInfoFinishStatus.Error;
			} else {
				// Parse info
				for (int i = 0; i < ShopManager.instance.crazyOffersList.Length; i++) {
					// Clears every crazy-offer slot to -1 first, so slots from an earlier fetch
					// never survive one that lists fewer offers.
					ShopManager.instance.crazyOffersList[i] = -1;
				}
				string[] returnTexts = wwwGetShopItemsInfo.text.Split("\n"[0]);
				int j = 0;
				if (returnTexts.Length > 0) {
					if (returnTexts[j] == "0")
						getShopItemsInfoFinishStatus = GetShopItemsInfoFinishStatus.OK;
					else
						getShopItemsInfoFinishStatus = GetShopItemsInfoFinishStatus.Error;
				} else {
					getShopItemsInfoFinishStatus = GetShopItemsInfoFinishStatus.Error;
				}

				if (returnTexts.Length >= 2) {
					j = 1;
					int chatID = 0;
					if (returnTexts.Length >= j + 2) {
						int itemsCount = 0;
						int.TryParse(returnTexts[j++], out itemsCount);

						serverTime = StaticVariables.StrDateTimeToTime(returnTexts[j++]);
						// The first-run time is stored once, from the server clock on the first
						// fetch that reaches this point, and later fetches only read it back.
						StaticVariables.firstRunTime = PlayerPrefs.GetInt("firstRunTime", 0);
						if (StaticVariables.firstRunTime == 0) {
							StaticVariables.firstRunTime = (long)serverTime;
							PlayerPrefs.SetInt("firstRunTime", (int)StaticVariables.firstRunTime);
							PlayerPrefs.Save();
						}

						if (itemsCount > 0) {
							int crazyOffersMsgCount = 0;
							for (int i = 0; i < itemsCount; i++) {
								// An item is read only if the shop has a slot for it and four
								// lines remain. Otherwise j is not advanced and the item is
								// skipped, so a short reply leaves the remaining items at their
								// old values.
								if (i < ShopManager.instance.items.Length && j + 4 <= returnTexts.Length) {
									var newPrice = -1;
									if (int.TryParse(returnTexts[j++], out newPrice))
										ShopManager.instance.items[i].price = newPrice;
									else
										ShopManager.instance.items[i].price = -1;

									var newPrevPrice = -1;
									if (int.TryParse(returnTexts[j++], out newPrevPrice))
										ShopManager.instance.items[i].prevPrice = newPrevPrice;
									else
										ShopManager.instance.items[i].prevPrice = -1;

									long promoEndTime = StaticVariables.StrDateTimeToTime(returnTexts[j++]);
									ShopManager.instance.items[i].promoEndTime = promoEndTime;

									// Promotion has already ended, restore the previous price
									if (promoEndTime > 0 && promoEndTime < serverTime && newPrevPrice >= newPrice) {
										ShopManager.instance.items[i].price = newPrevPrice;
										ShopManager.instance.items[i].prevPrice = -1;
									}

									int newRarity = -1;
									if (int.TryParse(returnTexts[j++], out newRarity))
										ShopManager.instance.items[i].rarity = newRarity;
									else
										ShopManager.instance.items[i].rarity = -1;

									// Display CRAZY message
									if (promoEndTime > 0 && promoEndTime >= serverTime + 3 * 60f && promoEndTime <= serverTime + 20 * 60f && ShopManager.instance.items[i].prevPrice > 0 && crazyOffersMsgCount < 3) {
										// Example: price 40 and prevPrice 100 give (1 - 0.4) * 100
										// = 60, which is passed to RoundPromo. A result of 60 or
										// more picks the first colour prefix, and 50 to 59 picks
										// the second.
										int percent = ShopManager.instance.RoundPromo((1f - (float)ShopManager.instance.items[i].price / (float)ShopManager.instance.items[i].prevPrice) * 100f);
										if (GameManager.instance && !ShopManager.instance.PlayerHasItem(-1, i)) {
											crazyOffersMsgCount++;
											var colorText = "^4";
											if (percent >= 60)
												colorText = "^1";
											else if (percent >= 50)
												colorText = "^7";
											GameManager.instance.AddToChat(colorText + "NEW CRAZY OFFER: " + ShopManager.instance.items[i].name + " (-" + percent + "%)", " ", false, false, true);
										}
									}

									// Add item to array with crazy offers
									if (ShopManager.instance.IsItemCrazyOffer(i) && chatID < ShopManager.instance.crazyOffersList.Length) {
										// chatID counts the crazy offers found and stops filling
										// once crazyOffersList is full.
										ShopManager.instance.crazyOffersList[chatID++] = i;
									}
								}
							}

							// Get crazyOffersList
							ShopManager.instance.itemsOrderCrazyOffers = new int[chatID];
							// itemsOrderCrazyOffers is rebuilt to exactly chatID entries. This
							// happens only when the reply reported at least one item.
							for (int i = 0; i < chatID; i++) {
								ShopManager.instance.itemsOrderCrazyOffers[i] = ShopManager.instance.crazyOffersList[i];
							}
						}
					}
				}
			}
		}
	}

	private IEnumerator _BuyItem(int itemID) {
		BAS_ErrorCode = BASErrorCode.Null;

		// Invalid ids, the camera item and the nick item are rejected without any request being
		// sent.
		if (itemID < 0 || itemID >= ShopManager.instance.items.Length || itemID == ShopManager.cameraID || itemID == ShopManager.nickID) {
			buyItemFinishStatus = BuyItemFinishStatus.Error;
		} else {
			buyItemFinishStatus = BuyItemFinishStatus.Buying;

			wwwTimer = 0;

			var url = basSystemPath + "?o=21&rnd=" + Random.Range(1, 100000) + "_" + Random.Range(1, 100000) + "&ver=" + version;
			var form = new WWWForm();
			form.AddField("login", basPlayer.login);
			form.AddField("password_sha1", basPlayer.passwordSha1);
			form.AddField("item_id", itemID);
			// The client sends the price it currently knows. A reply status of "2" carries the
			// server's current price instead.
			form.AddField("item_price", ShopManager.instance.items[itemID].price);
			form.AddBinaryData("binary", new byte[1]);

			WWW wwwChangeItemStatus;
			wwwChangeItemStatus = new WWW(url, form);
			yield return wwwChangeItemStatus;
			if (wwwChangeItemStatus.error != null) {
				BAS_ErrorCode |= BASErrorCode.WWWFail;
				Debug.Log("BuyItem ERROR");
				buyItemFinishStatus = BuyItemFinishStatus.Error;
			} else {
				Debug.Log("Result BuyItem finish: " + wwwChangeItemStatus.text);
				string[] returnTexts = wwwChangeItemStatus.text.Split("\n"[0]);
				int i = 0;
				if (returnTexts.Length > 0) {
					if (returnTexts[i] == "0") {
						// A success reply must have at least seven lines: five data lines plus a
						// checksum line.
						if (returnTexts.Length < (1 + 6)) {
							buyItemFinishStatus = BuyItemFinishStatus.Error;
							yield break;
						}
						string str = "\n" + returnTexts[1] + "\n" + returnTexts[2] + "\n" + returnTexts[3] + "\n" + returnTexts[4] + "\n" + returnTexts[5];
						string sha1 = StaticVariables.Sha1Sum(sw + str + sw);
						if (returnTexts[6] != sha1) {
							buyItemFinishStatus = BuyItemFinishStatus.Error;
							yield break;
						}

						buyItemFinishStatus = BuyItemFinishStatus.OK;
						// Ownership is set before the special cases below, which clear it again
						// for pro and golden items.
						basPlayer.items[itemID] = true;
						if (itemID == ShopManager.shirtNumberID) {
							basPlayer.currentShirtNumber = Random.Range(1, 100);
							if (basPlayer.currentShirtNumber <= 0 || basPlayer.currentShirtNumber > 99)
								basPlayer.currentShirtNumber = -1;
							ShopManager.instance.SavePrefs();
						}
						if (returnTexts.Length >= (1 + 6)) {
							i = 1;
							int coins = 0;
							if (int.TryParse(returnTexts[i++], out coins)) ShopManager.instance.coins = coins;

							// Pro level
							basPlayer.proLevel = 0;
							// proLevel and keyCount are zeroed first, so a value that fails to
							// parse stays 0 rather than keeping the old count.
							int.TryParse(returnTexts[i++], out basPlayer.proLevel);

							// Pro exp datetime
							basPlayer.proExpDateTime = StaticVariables.StrDateTimeToTime(returnTexts[i++]);

							// Key count
							basPlayer.keyCount = 0;
							int.TryParse(returnTexts[i++], out basPlayer.keyCount);

							// Box count
							basPlayer.boxCount = 0;
							int.TryParse(returnTexts[i++], out basPlayer.boxCount);

							it = 0;
							int.TryParse(returnTexts[i - 3], out it);
						}

						// Special pro items
						if (itemID >= ShopManager.pro1ID && itemID <= ShopManager.pro4ID) {
							// Pro items are not kept as owned entries. AddProItems applies them to
							// the player instead.
							basPlayer.items[itemID] = false;

							// Add pro items
							AddProItems(basPlayer, true);
						}

						// Special goldenBox
						if (itemID == ShopManager.goldenKeyID || itemID == ShopManager.goldenBoxID)
							basPlayer.items[itemID] = false;

						// Ownership, coins and counters are updated before UseItem and SavePrefs
						// run.
						ShopManager.instance.UseItem(itemID);
						ShopManager.instance.lastBuyItemID = itemID;

						ShopManager.instance.MuteEffects(false, true);
						ShopManager.instance.SavePrefs();
					} else if (returnTexts[i] == "2") {
						buyItemFinishStatus = BuyItemFinishStatus.PriceIncrease;
						if (returnTexts.Length >= (1 + 3)) {
							i = 1;
							int newPrice = -1;
							// Unlike the shop fetch, a line that fails to parse leaves the
							// existing price or previous price in place rather than setting -1.
							if (int.TryParse(returnTexts[i++], out newPrice))
								ShopManager.instance.items[itemID].price = newPrice;

							int newPrevPrice = -1;
							if (int.TryParse(returnTexts[i++], out newPrevPrice))
								ShopManager.instance.items[itemID].prevPrice = newPrevPrice;

							long promoEndTime = StaticVariables.StrDateTimeToTime(returnTexts[i++]);
							ShopManager.instance.items[itemID].promoEndTime = promoEndTime;
						}
					} else {
						buyItemFinishStatus = BuyItemFinishStatus.Error;
					}
				} else {
					buyItemFinishStatus = BuyItemFinishStatus.Error;
				}
			}
		}
	}


	private IEnumerator _CheckBuyCoins(bool onlyLastTransaction) {
		BAS_ErrorCode = BASErrorCode.Null;

		// The login is captured so a reply that arrives after a logout or account switch can be
		// ignored.
		string loginAtStart = basPlayer.login;

		var url = basSystemPath + "?o=22&rnd=" + Random.Range(1, 100000) + "_" + Random.Range(1, 100000) + "&ver=" + version;
		var form = new WWWForm();
		form.AddField("login", basPlayer.login);
		form.AddField("password_sha1", basPlayer.passwordSha1);
		form.AddField("onlylasttransaction", (onlyLastTransaction) ? 1 : 0);
		form.AddBinaryData("binary", new byte[1]);

		WWW wwwGetBASItemsInfo;
		wwwGetBASItemsInfo = new WWW(url, form);
		yield return wwwGetBASItemsInfo;

		if (wwwGetBASItemsInfo.error != null) {
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			Debug.Log("CheckBuyCoins ERROR");
			buyCoinsFinishStatus = BuyCoinsFinishStatus.Error;
		} else if (loginAtStart == basPlayer.login && basPlayer.loginStatus == LoginStatus.Logged) {
			Debug.Log("Result CheckBuyCoins finish (" + onlyLastTransaction + "): " + wwwGetBASItemsInfo.text);
			string[] returnTexts = wwwGetBASItemsInfo.text.Split("\n"[0]);
			int i = 0;
			if (returnTexts.Length > 0) {
				if (returnTexts[i] == "0") {
					// A full check (not just the last transaction) ends as Null even on success,
					// while a last-transaction check ends as OK.
					if (onlyLastTransaction)
						buyCoinsFinishStatus = BuyCoinsFinishStatus.OK;
					else
						buyCoinsFinishStatus = BuyCoinsFinishStatus.Null;
					
					if (returnTexts.Length >= 3) {
						i = 1;
						int coins = -1;
						if (int.TryParse(returnTexts[i++], out coins)) {
							checkBuyCoinsTimer = 0;
							if (onlyLastTransaction) {
								// Example: 100 coins held and a reply of 250 give lastAddedCoins =
								// 150. A drop is clamped to 0, which sends the menu back to
								// BuyCoins.
								ShopManager.instance.lastAddedCoins = coins - ShopManager.instance.coins;
								if (ShopManager.instance.lastAddedCoins < 0) ShopManager.instance.lastAddedCoins = 0;
								if (ShopManager.instance.lastAddedCoins <= 0)
									ShopManager.instance.menuState = ShopMenuState.BuyCoins;
							}
							ShopManager.instance.coins = coins;

							// Special Nick item
							if (returnTexts[i++] == "1") {
								basPlayer.items[ShopManager.nickID] = true;
								// When the last bought option was the nick, the menu jumps to
								// BuyCoinsFinish even though the nick adds no coins.
								if (onlyLastTransaction && lastOptionID == ShopManager.nickID)
									ShopManager.instance.menuState = ShopMenuState.BuyCoinsFinish;
							}
						} else {
							buyCoinsFinishStatus = BuyCoinsFinishStatus.Error;
						}

						// Set if remained other transactions
						if (!onlyLastTransaction) {
							if (returnTexts.Length >= 4) {
								if (returnTexts[i++] == "1")
									pendingRemained = true;
								else
									pendingRemained = false;
							}
						} else
							pendingRemained = true;

					} else {
						buyCoinsFinishStatus = BuyCoinsFinishStatus.Error;
					}
				} else if (returnTexts[i] == "2") {
					// Status "2" means nothing is pending for a full check, but it is still
					// reported as an error.
					if (!onlyLastTransaction)
						pendingRemained = false;
					buyCoinsFinishStatus = BuyCoinsFinishStatus.Error;
				} else {
					buyCoinsFinishStatus = BuyCoinsFinishStatus.Error;
				}
			} else {
				buyCoinsFinishStatus = BuyCoinsFinishStatus.Error;
			}
		} else {
			buyCoinsFinishStatus = BuyCoinsFinishStatus.Null;
		}
		// Any error on a last-transaction check returns the shop menu to MainShop.
		if (onlyLastTransaction && buyCoinsFinishStatus == BuyCoinsFinishStatus.Error) {
			ShopManager.instance.menuState = ShopMenuState.MainShop;
		}
	}
}
