/*
 * Builds the shop's list of item indices to show, places active promotions first, and shows,
 * starts or stops equipped effect objects for a player or the preview model. PrepareVisibleItems
 * reads the order list chosen by SetCurrentItemOrders and calls ShellsortPromoItems to put promos
 * by end time. PromoTimeForID runs from OnGUI; once a promo has expired it defers a price reset
 * and a shop refresh through the one-frame coroutine helpers. AddEffectToHero picks the effect ID
 * itself on the authoritative side and broadcasts it by RPC. Clients, replays and the preview use
 * the ID they are given. CrazyOffersService is polled each frame and asks for fresh shop info
 * after offers run out.
 */
using UnityEngine;
using System.Collections;

public partial class ShopManager : MonoBehaviour {
	
	/// <summary>
	/// Fills visibleItems from index 0 and returns how many entries were written, so callers must
	/// read only that many. Your-items mode keeps items the player owns. Shop mode first lists
	/// active promos, sorted soonest-ending first, and then lists unowned items that are not on an
	/// active promo, so no item is listed twice.
	/// </summary>
	public int PrepareVisibleItems (bool isYourItems) {
		int tempCnt = 0;
		// On owned-item tabs other than 0 and 6, slot 0 holds a -1 entry rather than an item
		// index, and real items start at slot 1.
		if (isYourItems==true && mainShopSelGridInt!=0 && mainShopSelGridInt!=6) {
			visibleItems[tempCnt] = -1;
			tempCnt++;
		}
		if (!isYourItems) {
			var promoCount1 = 0;
			// Scratch buffer sized to all items, so it can hold every promo match in the current
			// order list.
			var tempNotSortedArray = new int[items.Length];
			if (currentItemOrders != null) {
				for (var i1 = 0; i1 < currentItemOrders.Length; i1++) {
					// An item counts as an active promo when prevPrice is above zero, the current
					// price is not above it and the end time is still ahead of server time. A
					// logged-in player must also not own it. The last group parses as (not secret
					// and price not 999999999) or secrets list, because && binds tighter than ||.
					if (items[currentItemOrders[i1]].prevPrice>0 && items[currentItemOrders[i1]].price<=items[currentItemOrders[i1]].prevPrice && items[currentItemOrders[i1]].promoEndTime>0 && items[currentItemOrders[i1]].promoEndTime>BASManager.instance.serverTime && (BASManager.instance.basPlayer.loginStatus!=LoginStatus.Logged || PlayerHasItem(-1,currentItemOrders[i1])==false) && (items[currentItemOrders[i1]].isSecret==false && items[currentItemOrders[i1]].price!=999999999 || (isYourItems==true || currentItemOrders==itemsOrderSecrets))) {
						tempNotSortedArray[promoCount1]=currentItemOrders[i1];
						promoCount1++;
					}
				}
			}
			// With no matches r is -1, and the sort loops run zero times.
			ShellsortPromoItems(tempNotSortedArray,0,promoCount1-1);
			for (var i1 = 0; i1 < promoCount1; i1++) {
				visibleItems[tempCnt] = tempNotSortedArray[i1];
				tempCnt++;
			}
		}
		if (currentItemOrders != null) {
			for (var i = 0; i < currentItemOrders.Length; i++) {
				if ((!isYourItems && BASManager.instance.basPlayer.items[currentItemOrders[i]]==false) || (isYourItems==true && BASManager.instance.basPlayer.items[currentItemOrders[i]]==true)) {
					// This is the complement of the promo test, so a promo placed in the first
					// pass is not added again here. For example, prevPrice 0 or an expired end
					// time both pass.
					if (isYourItems==true || ((items[currentItemOrders[i]].price>items[currentItemOrders[i]].prevPrice || items[currentItemOrders[i]].prevPrice==0 || items[currentItemOrders[i]].promoEndTime<=BASManager.instance.serverTime) && (BASManager.instance.basPlayer.loginStatus!=LoginStatus.Logged || PlayerHasItem(-1,currentItemOrders[i])==false))) {
						// Undoes a discount that is still set on an item that is no longer an
						// active promo, so the list shows the full price.
						if (items[currentItemOrders[i]].prevPrice>items[currentItemOrders[i]].price)
							items[currentItemOrders[i]].price = items[currentItemOrders[i]].prevPrice;
						if (items[currentItemOrders[i]].isSecret==false && items[currentItemOrders[i]].price!=999999999 || (isYourItems==true || currentItemOrders==itemsOrderSecrets)) {
							visibleItems[tempCnt] = currentItemOrders[i];
							tempCnt++;
						}
					}
				}
			}
		}
		return tempCnt;
	}

	/// <summary>
	/// Truncates toward zero. Below 95 it steps down to the nearest multiple of 5: 47.8 gives 47
	/// and then 45, and 0 stays 0. Values of 95 and above are only truncated, so 96.3 gives 96.
	/// </summary>
	public int RoundPromo(float number) {
		var intNumber = (int)number;
		if (intNumber < 95) {
			for (; intNumber % 5 != 0 && intNumber % 10 != 0 ; intNumber--) {}
		}
		return intNumber;
	}
	
	/// <summary>
	/// Returns an empty string for an out-of-range ID, for no promo, for an expired promo, or when
	/// the time left reaches 8640000 or more.
	/// </summary>
	public string PromoTimeForID(int id) {
		var tempTime = string.Empty;
		if (id>=0 && id<items.Length) {
			if (items[id].promoEndTime>0 && items[id].promoEndTime>=BASManager.instance.serverTime && items[id].promoEndTime-BASManager.instance.serverTime<8640000)
				tempTime = StaticVariables.ToTimeString(items[id].promoEndTime-BASManager.instance.serverTime,false,true);
			// Event.current is set only during OnGUI, so this must be called from there. OnGUI
			// runs several passes per frame, and limiting the work to Repaint starts the
			// coroutines once per frame. They restore the price one frame later, and after that
			// the condition is false.
			if (Event.current.type==EventType.Repaint && items[id].promoEndTime>0 && items[id].promoEndTime<BASManager.instance.serverTime && items[id].prevPrice>items[id].price) {
				StartCoroutine(ChangePriceYieldHelper(id));
				// Rebuilds the main shop around the item now at selectedVisibleItem, so its shown
				// price changes from the promo price to the full price.
				if (instance.menuState == ShopMenuState.MainShop)
					StartCoroutine(StartShopYieldHelper(visibleItems[selectedVisibleItem]));
			}
		}
		return tempTime;
	}
	
	public IEnumerator ChangePriceYieldHelper (int id) {
		// Waiting one frame applies the change after the current GUI pass has finished.
		yield return null;
		items[id].price = items[id].prevPrice;
	}
	
	public IEnumerator StartShopYieldHelper (int id) {
		yield return null;
		StartShop(id,false,false);
	}
	
	/// <summary>
	/// Differs from StartShopYieldHelper only in passing true as StartShop's second argument.
	/// </summary>
	public IEnumerator StartShopYieldHelper2 (int id) {
		yield return null;
		StartShop(id,true,false);
	}
	
	/// <summary>
	/// Coroutine that swaps which effect object is active for a player or for the preview model,
	/// and records the change to a replay when recording. Passing effectID -1 stops and hides every
	/// object of that type.
	/// </summary>
	public IEnumerator AddEffectToHero (int playerIndex, int effectID, ItemType type, bool isPreview) {
		if (isPreview) {
			// Position, rotation and velocity of the preview ball and hero are saved, and after
			// one frame they are written back. The preview physics state after this frame
			// therefore matches the state before it.
			var tempBallPosition = previewBallObject.transform.position;
			var tempBallRotation = previewBallObject.transform.rotation;
			var tempBallVelocity = previewBallObject.GetComponent<Rigidbody>().velocity;
			var tempPosition = previewHeroObject.transform.position;
			var tempRotation = previewHeroObject.transform.rotation;
			var tempVelocity = previewHeroObject.GetComponent<Rigidbody>().velocity;
			yield return null;
			previewBallObject.transform.position = tempBallPosition;
			previewBallObject.transform.rotation = tempBallRotation;
			previewBallObject.GetComponent<Rigidbody>().velocity = tempBallVelocity;
			previewHeroObject.transform.position = tempPosition;
			previewHeroObject.transform.rotation = tempRotation;
			previewHeroObject.GetComponent<Rigidbody>().velocity = tempVelocity;
		}
		// Celebration effects are skipped in live basketball games, and nothing is recorded for
		// them.
		if (!isPreview && GameManager.instance.isBasketball && type==ItemType.Celebration) {
		} else {
			// On the server or during replay playback, a live request with a real effect ID stops
			// here when the player slot is empty or not on the red or blue team.
			if ((!Network.isClient || ReplayManager.instance.isPlaying) && (!isPreview && effectID>=0 && GameManager.instance!=null && playerIndex>=0 && playerIndex<GameManager.instance.players.Length && (GameManager.instance.players[playerIndex].exist==false || (GameManager.instance.players[playerIndex].team!=Team.Red && GameManager.instance.players[playerIndex].team!=Team.Blue))))
				yield break;
			if (isPreview==true || (GameManager.instance!=null && playerIndex>=0 && playerIndex<GameManager.instance.players.Length && (isPreview==true || GameManager.instance.players[playerIndex].exist==true))) {
				var isVisible = false;
				// The empty default keeps later loops harmless. Any type without an object array
				// exits through the yield break branches below.
				var effectsObjects = new GameObject[0];
				if (isPreview) {
					if (type==ItemType.ShotEffect)
						effectsObjects = shotEffectPreviewObjects;
					else if (type==ItemType.Visual)
						effectsObjects = visualPreviewObjects;
					else if (type==ItemType.Celebration)
						effectsObjects = celebrationPreviewObjects;
					else if (type==ItemType.Main && effectID==shirtNumberID)
						effectsObjects = shirtNumberPreviewObjects;
					else yield break;
				} else {
					if (type==ItemType.ShotEffect)
						effectsObjects = shotEffectObjects;
					else if (type==ItemType.Visual)
						effectsObjects = visualObjects[playerIndex].objects;
					else if (type==ItemType.Celebration)
						effectsObjects = celebrationObjects;
					else if (type==ItemType.Main && effectID==shirtNumberID)
						effectsObjects = shirtNumberObjects;
					else yield break;
				}
				// On the authoritative side the caller's effectID is discarded and the player's
				// equipped ID from basPlayer is used. The shirt number keeps shirtNumberID.
				if (!isPreview && Network.isClient==false && ReplayManager.instance.isPlaying==false) {
					if (type==ItemType.ShotEffect)
						effectID = GameManager.instance.players[playerIndex].basPlayer.currentShotEffectID;
					else if (type==ItemType.Visual)
						effectID = GameManager.instance.players[playerIndex].basPlayer.currentVisualID;
					else if (type==ItemType.Celebration)
						effectID = GameManager.instance.players[playerIndex].basPlayer.currentCelebrationID;
					else if (type==ItemType.Main && effectID==shirtNumberID)
						effectID = shirtNumberID;
					else yield break;
					// Shows the effect only when the player owns it and the item's type matches
					// the requested type. The server then sends the same player, effect and type
					// to the other peers.
					if (PlayerHasItem(playerIndex,effectID) && instance.items[effectID].type==type) {
						if (playerIndex>=0)
							if (GameManager.instance.players[playerIndex].team==Team.Red || GameManager.instance.players[playerIndex].team==Team.Blue) {
								isVisible = true;
								if (Network.isServer)
									NetworkManager.instance.networkView2.RPC("AD",RPCMode.Others,playerIndex,effectID,(int)type);
							}
					} else if (effectID==-1 || (type==ItemType.Main && effectID==shirtNumberID)) {
						// The shirt number uses one object per player index, and the preview uses
						// slot 0, so only that single object is stopped rather than the whole
						// array.
						if (type==ItemType.Main && effectID==shirtNumberID) {
							if (isPreview) {
								if (effectsObjects[0]!=null && effectsObjects[0].activeSelf) {
									(effectsObjects[0].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StopNumber();
									effectsObjects[0].SetActive(false);
								}
							} else {
								if (effectsObjects[playerIndex]!=null && effectsObjects[playerIndex].activeSelf) {
									(effectsObjects[playerIndex].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StopNumber();
									effectsObjects[playerIndex].SetActive(false);
								}
							}
						} else if (effectID==-1) {
							// Stops every active object of this type and deactivates each non-null
							// object, including objects that were already inactive.
							for (var i1 = 0; i1 < effectsObjects.Length; i1++) {
								if (effectsObjects[i1]!=null) {
									if (effectsObjects[i1].activeSelf) {
										if (type==ItemType.ShotEffect)
											(effectsObjects[i1].GetComponent(typeof(ItemShotEffectScript)) as ItemShotEffectScript).StopEffect();
										else if (type==ItemType.Visual)
											(effectsObjects[i1].GetComponent(typeof(ItemVisualScript)) as ItemVisualScript).StopVisual();
										else if (type==ItemType.Celebration)
											(effectsObjects[i1].GetComponent(typeof(ItemCelebrationScript)) as ItemCelebrationScript).StopCelebration();
									}
									effectsObjects[i1].SetActive(false);
								}
							}
						}
						// The server also broadcasts removals, so clients hide the effect with an
						// ID of -1.
						if (Network.isServer)
							NetworkManager.instance.networkView2.RPC("AD",RPCMode.Others,playerIndex,effectID,(int)type);
					}
				} else if (isPreview || Network.isClient || ReplayManager.instance.isPlaying) {
					// Clients, replays and the preview use the given ID without an ownership
					// check. It must be in range and its item type must match. For live players
					// the player must also be logged in.
					if ((isPreview || GameManager.instance.players[playerIndex].basPlayer.loginStatus==LoginStatus.Logged) && effectID>=0 && effectID<ShopManager.instance.items.Length && ShopManager.instance.items[effectID].type==type) {
						isVisible = true;
					} else if (effectID==-1 || (type==ItemType.Main && effectID==shirtNumberID && GameManager.instance.players[playerIndex].basPlayer.currentShirtNumber==-1)) {
						if (type==ItemType.Main && effectID==shirtNumberID && GameManager.instance.players[playerIndex].basPlayer.currentShirtNumber==-1) {
							if (isPreview) {
								if (effectsObjects[0]!=null && effectsObjects[0].activeSelf) {
									(effectsObjects[0].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StopNumber();
									effectsObjects[0].SetActive(false);
								}
							} else {
								if (effectsObjects[playerIndex]!=null && effectsObjects[playerIndex].activeSelf) {
									(effectsObjects[playerIndex].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StopNumber();
									effectsObjects[playerIndex].SetActive(false);
								}
							}
						} else if (effectID==-1) {
							for (var i2 = 0; i2 < effectsObjects.Length; i2++) {
								if (effectsObjects[i2]!=null) {
									if (effectsObjects[i2].activeSelf) {
										if (type==ItemType.ShotEffect)
											(effectsObjects[i2].GetComponent(typeof(ItemShotEffectScript)) as ItemShotEffectScript).StopEffect();
										else if (type==ItemType.Visual)
											(effectsObjects[i2].GetComponent(typeof(ItemVisualScript)) as ItemVisualScript).StopVisual();
										else if (type==ItemType.Celebration)
											(effectsObjects[i2].GetComponent(typeof(ItemCelebrationScript)) as ItemCelebrationScript).StopCelebration();
									}
									effectsObjects[i2].SetActive(false);
								}
							}
						}
					}
				}
				// Stops and hides whatever is already showing before one object is enabled, so at
				// most one object of the type stays active. The shirt number is only restarted.
				if (isVisible) {
					if (type==ItemType.Main && effectID==shirtNumberID) {
						if (isPreview) {
							if (effectsObjects[0]!=null && effectsObjects[0].activeSelf) {
								(effectsObjects[0].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StopNumber();
								effectsObjects[0].SetActive(false);
							}
						} else {
							if (effectsObjects[playerIndex]!=null && effectsObjects[playerIndex].activeSelf) {
								(effectsObjects[playerIndex].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StopNumber();
								effectsObjects[playerIndex].SetActive(false);
							}
						}
					} else {
						for (var i3 = 0; i3 < effectsObjects.Length; i3++) {
							if (effectsObjects[i3]!=null) {
								if (effectsObjects[i3].activeSelf) {
									if (type==ItemType.ShotEffect)
										(effectsObjects[i3].GetComponent(typeof(ItemShotEffectScript)) as ItemShotEffectScript).StopEffect();
									else if (type==ItemType.Visual)
										(effectsObjects[i3].GetComponent(typeof(ItemVisualScript)) as ItemVisualScript).StopVisual();
									else if (type==ItemType.Celebration)
										(effectsObjects[i3].GetComponent(typeof(ItemCelebrationScript)) as ItemCelebrationScript).StopCelebration();
								}
								effectsObjects[i3].SetActive(false);
							}
						}
					}
					if (type==ItemType.Main && effectID==shirtNumberID) {
						if (isPreview) {
							if (effectsObjects[0]!=null) {
								effectsObjects[0].SetActive(true);
								// The preview shows number 1 on the main shop screen and the local
								// player's own shirt number elsewhere.
								if (menuState==ShopMenuState.MainShop)
									(effectsObjects[0].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StartNumber(-1,1);
								else (effectsObjects[0].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StartNumber(-1,BASManager.instance.basPlayer.currentShirtNumber);
							}
						} else {
							if (effectsObjects[playerIndex]!=null) {
								effectsObjects[playerIndex].SetActive(true);
								(effectsObjects[playerIndex].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StartNumber(playerIndex,GameManager.instance.players[playerIndex].basPlayer.currentShirtNumber);
							}
						}
					} else if (instance.items[effectID].objectIndex>=0 && instance.items[effectID].objectIndex<effectsObjects.Length && effectsObjects[instance.items[effectID].objectIndex]!=null) {
						// Live shot effects attach only when exactly one ball is in play, since
						// they start on ballObjects[0]. The preview uses its own ball.
						if (isPreview || GameManager.instance.currentBallsCount==1 || type!=ItemType.ShotEffect) {
							effectsObjects[instance.items[effectID].objectIndex].SetActive(true);
							if (isPreview) {
								if (type==ItemType.ShotEffect)
									(effectsObjects[instance.items[effectID].objectIndex].GetComponent(typeof(ItemShotEffectScript)) as ItemShotEffectScript).StartEffect(previewBallObject);
								else if (type==ItemType.Visual)
									(effectsObjects[instance.items[effectID].objectIndex].GetComponent(typeof(ItemVisualScript)) as ItemVisualScript).StartVisual(-1);
								else if (type==ItemType.Celebration)
									(effectsObjects[instance.items[effectID].objectIndex].GetComponent(typeof(ItemCelebrationScript)) as ItemCelebrationScript).StartCelebration(-1);
								else yield break;
							} else {
								if (type==ItemType.ShotEffect)
									(effectsObjects[instance.items[effectID].objectIndex].GetComponent(typeof(ItemShotEffectScript)) as ItemShotEffectScript).StartEffect(GameManager.instance.ballObjects[0].ballObject);
								else if (type==ItemType.Visual)
									(effectsObjects[instance.items[effectID].objectIndex].GetComponent(typeof(ItemVisualScript)) as ItemVisualScript).StartVisual(playerIndex);
								else if (type==ItemType.Celebration)
									(effectsObjects[instance.items[effectID].objectIndex].GetComponent(typeof(ItemCelebrationScript)) as ItemCelebrationScript).StartCelebration(playerIndex);
								else yield break;
							}
						}
					}
				}
			}
			// The replay entry is written only when the coroutine reaches this point, and early
			// exits skip it. Convert.ToByte and Convert.ToInt16 throw OverflowException outside
			// 0–255 and −32768–32767, so a playerIndex of -1 cannot be recorded.
			if (!isPreview && ReplayManager.instance.isRecording) {
				var tempRepFunc = new CReplayFunc(26);
				tempRepFunc.@params.Add(System.Convert.ToByte(playerIndex));
				tempRepFunc.@params.Add(System.Convert.ToInt16(effectID));
				tempRepFunc.@params.Add(System.Convert.ToByte(type));
				ReplayManager.instance.AddReplayFunc(tempRepFunc);
			}
		}
	}
	
	public void BuyCoinsFinish () {
		// The state changes before the check starts, so the menu shows the finish screen while
		// BASManager confirms the purchase.
		instance.menuState = ShopMenuState.BuyCoinsFinish;
		StartCoroutine(BASManager.instance.CheckBuyCoins(true));
	}
	
	public void MuteEffects (bool muteEffects, bool changeCurrent) {
	    // Passing changeCurrent false hides or shows shot effects without changing the stored
	    // currentMuteEffects preference.
	    if (changeCurrent) currentMuteEffects = muteEffects;
		shotEffectsFolder.SetActive(!muteEffects);
	}
	
	/// <summary>
	/// Values outside 0–8 leave currentItemOrders unchanged. Index 6 selects itemsOrderSecrets, the
	/// list that PrepareVisibleItems compares by reference to show secret items.
	/// </summary>
	public void SetCurrentItemOrders (int val) {
		var index = val;
		if (index==0) currentItemOrders = itemsOrderMain;
		else if (index==1) currentItemOrders = itemsOrderCelebrations;
		else if (index==2) currentItemOrders = itemsOrderShotEffects;
		else if (index==3) currentItemOrders = itemsOrderVisuals;
		else if (index==4) currentItemOrders = itemsOrderDefaultLook;
		else if (index==5) currentItemOrders = itemsOrderBadges;
		else if (index==6) currentItemOrders = itemsOrderSecrets;
		else if (index==7) currentItemOrders = itemsOrderEmotions;
		else if (index==8) currentItemOrders = itemsOrderCrazyOffers;
	}

	/// <summary>
	/// Maps a coin amount to a tier from 0 to 6. For example, 3000 falls below 7500 and gives tier
	/// 3.
	/// </summary>
	public Texture CoinsToIcon (int val, bool isSmall, bool isLeft) {
		var currentLvls = new Texture[0];
		if (isSmall)
			currentLvls = goldCoinsLevelsSmall;
		else currentLvls = goldCoinsLevels;
		var tempLevel= 0;
		if (val < 500) {
			tempLevel = 0;
		} else if (val < 1000) {
			tempLevel = 1;
		} else if (val < 2500) {
			tempLevel = 2;
		} else if (val < 7500) {
			tempLevel = 3;
		} else if (val < 18000) {
			tempLevel = 4;
		} else if (val < 40000) {
			tempLevel = 5;
		} else tempLevel = 6;
		// Tier 0 uses the left-side texture when isLeft is set. Tier 1 always uses the center
		// texture, whatever isLeft is. Tier 0 without isLeft and tiers 2–6 index the array, which
		// therefore needs at least 7 entries.
		return ((isLeft==true && tempLevel==0)?((!isSmall)?goldLevel0Left:goldLevel0SmallLeft):((tempLevel==1)?((!isSmall)?goldLevel1Center:goldLevel1SmallCenter):(currentLvls[tempLevel])));
	}
	
	/// <summary>
	/// Shell sort of a[l..r] by promoEndTime, ascending. The gaps go down to 1, and the last pass
	/// is a plain insertion sort, so the result is fully ordered. For example, items ending at 50
	/// and 20 become 20, 50. incs must hold at least 16 entries.
	/// </summary>
	public void ShellsortPromoItems (int[] a, int l, int r) {
		incs[0] = 1391376;
		incs[1] = 463792;
		incs[2] = 198768;
		incs[3] = 86961;
		incs[4] = 33936;
		incs[5] = 13776;
		incs[6] = 4592;
		incs[7] = 1968;
		incs[8] = 861;
		incs[9] = 336;
		incs[10] = 112;
		incs[11] = 48;
		incs[12] = 21;
		incs[13] = 7;
		incs[14] = 3;
		incs[15] = 1;
        for (int h = 0; h < 16; h++) {
            int incV = incs[h];
            // When a gap exceeds r - l, the pass does nothing, so small arrays only run the last
            // few gaps.
            for (int i = l + incV, j; i <= r; i++) {
                int currElem = a[i];
                for (j = i; j >= incV && items[a[j - incV]].promoEndTime > items[currElem].promoEndTime; j -= incV) {
                    a[j] = a[j - incV];
                }
                a[j] = currElem;
            }
        }
	}
	
	public void CrazyOffersService () {
		// the offers mode starts once the shop info has listed crazy offers
		if (!crazyOffers && itemsOrderCrazyOffers != null && itemsOrderCrazyOffers.Length > 0) crazyOffers = true;
		// Recounts offers on every call: crazyOffersCount counts all current offers, and
		// crazyOffersCountReal counts only those the player does not own.
		if (crazyOffers) {
			var tempBool = false;
			crazyOffersCount = 0;
			crazyOffersCountReal = 0;
			for (var i = 0; i < items.Length; i++)
				if (IsItemCrazyOffer(i)) {
					tempBool = true;
					// While any offer is live, the timer is held at 595–600. After the last offer
					// expires, the refresh below fires within about 5 seconds of unscaled time,
					// and then every 600 seconds while none appear.
					crazyOffersGetTimer = 600f - Random.Range(0f,5f);
					crazyOffersCount++;
					if (!PlayerHasItem(-1,i)) crazyOffersCountReal++;
				}
			// Adding the unscaled frame time makes the timer count real time even while the game
			// is paused. The method is meant to be called once per frame.
			crazyOffersGetTimer += Time.unscaledDeltaTime;
		    if (crazyOffers && tempBool==false && crazyOffersGetTimer>=600f) {
			    crazyOffersGetTimer = 0;
			    StartCoroutine(BASManager.instance.GetShopItemsInfo());
		    }
		}
	}

	public bool IsItemCrazyOffer (int index) {
		// An offer has prevPrice above zero and ends after now but within 1200 of server time.
		// With serverTime 1000, an end time of 1800 qualifies and 2300 does not. The index must be
		// within items.
		return (items[index].promoEndTime>0 && items[index].promoEndTime<=(BASManager.instance.serverTime+1200f) && items[index].prevPrice>0 && items[index].promoEndTime>BASManager.instance.serverTime)?true:false;
	}

	public void Main () {}
	
}
