/*
 * Handles the shop's look and the pooled item effect objects of ShopManager. PrepareItems
 * instantiates copies of each effect prefab, puts them under their folders and then hides them.
 * ActivateEffect, StartEmotion and the Deactivate methods later switch entries of those arrays on
 * and off, using an item's objectIndex and the player index. StartShop sets the shop's skybox and
 * fog, then picks the category, item ordering, selection and scroll position for a requested item;
 * CloseShopHelper restores the render settings from the prev fields. ActivateEffect runs as a
 * coroutine guarded by isActivatingEffectsNow, so overlapping calls run one after another.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class ShopManager : MonoBehaviour {
	
	/// <summary>
	/// Draws an item's promo badge. The badge texture depends on whether price equals prevPrice.
	/// The discount percentage goes over the badge, and the time string goes beside it for
	/// discounted items. isSmall shifts the areas and switches to the "2" label styles.
	/// </summary>
	public virtual void DrawPromoSquare(Rect rect, int itemID, bool isSmall){
		// Textures are drawn only in the Repaint event, but the GUILayout calls below run in every
		// event, so Layout and Repaint see the same controls.
		if (Event.current.type.Equals(EventType.Repaint))
			if (items[itemID].price == items[itemID].prevPrice)
				Graphics.DrawTexture(rect, shopPromoBlue, new Rect(0,0,1,1), 0,0,0,0);
			else
				Graphics.DrawTexture(rect, shopPromo, new Rect(0,0,1,1), 0,0,0,0);
		
		// Example: price 75 and prevPrice 100 give 1 − 75/100 = 0.25, times 100 = 25, which goes
		// through RoundPromo and is wrapped as "-" and "%". A free item or an undiscounted item
		// gets an empty label.
		string precentage = string.Empty;
		if(items[itemID].price > 0 && items[itemID].price < items[itemID].prevPrice){
			precentage = "-" + RoundPromo( (1f - (Convert.ToSingle(items[itemID].price)/Convert.ToSingle(items[itemID].prevPrice)))*100f );
			precentage += "%";
		}
		
		GUILayout.BeginArea(new Rect(rect.x - (isSmall ? 8 : 0), rect.y - (isSmall ? 3 : -4), 93, 113));
		GUILayout.Space(30);
		GUILayout.BeginVertical();
		
    	// The same text is drawn twice. The black copy comes first, then the negative Space (31 or
    	// 36 pixels) and the 2-pixel shift to the left put the coloured copy over it, so the black
    	// copy shows as a shadow.
    	GUILayout.Label(string.Empty + precentage, isSmall ? "LabelPromoBlack2" : "LabelPromoBlack");
    	GUILayout.Space(isSmall ? -31 : -36);
    	GUILayout.BeginHorizontal();
    	GUILayout.Space(-2);
    	GUILayout.Label(string.Empty + precentage, isSmall ? "LabelPromo2" : "LabelPromo");
    	GUILayout.EndHorizontal();
    	GUILayout.EndVertical();
    	GUILayout.EndArea();
		
		// The time string is fetched on every call but drawn only when price is below prevPrice.
		// Unlike the percentage, this test also passes for a price of 0 or less.
		string timeLeft = PromoTimeForID(itemID);
		
		if(items[itemID].price < items[itemID].prevPrice){
			GUILayout.BeginArea(new Rect(rect.x+180 - (isSmall ? 57 : 0), rect.y - 19, 300, 113));
			GUILayout.Space(30);
			GUILayout.BeginVertical();
			
	    	GUILayout.Label(string.Empty + timeLeft, isSmall ? "LabelPromoBlack2" : "LabelPromoBlack");
	    	GUILayout.Space(isSmall ? -31 : -36);
	    	GUILayout.BeginHorizontal();
	    	GUILayout.Space(-2);
	    	GUILayout.Label(string.Empty + timeLeft, isSmall ? "LabelPromo2" : "LabelPromo");
	    	GUILayout.EndHorizontal();
	    	GUILayout.EndVertical();
	    	GUILayout.EndArea();
		}
	}
		
    /// <summary>
    /// Shot effects and celebrations get one play copy and one preview copy per prefab slot.
    /// Visuals get one preview per prefab plus a full set per player slot. Shirt numbers and
    /// emotions get one copy per player slot plus a single preview at index 0. A null prefab slot
    /// leaves a null entry, so the arrays keep the prefab indices that items[].objectIndex is used
    /// against.
    /// </summary>
    public virtual void PrepareItems(){
    	GameObject temp = null;
		
		if(shotEffectPrefabs.Length > 0){
			shotEffectObjects = new GameObject[shotEffectPrefabs.Length];
			shotEffectPreviewObjects = new GameObject[shotEffectPrefabs.Length];
			
			for(int i=0; i<shotEffectPrefabs.Length; i++){
				if(shotEffectPrefabs[i]){
					// Each copy is switched on before PrepareItemsDeactivate hides it, so its
					// components have run Awake and OnEnable once before first use.
					temp = Instantiate(shotEffectPrefabs[i]);
					temp.transform.parent = shotEffectsFolder.transform;
					temp.SetActive(true);
					shotEffectObjects[i] = temp;
					temp = Instantiate(shotEffectPrefabs[i]);
					temp.transform.parent = shotEffectsFolder.transform;
					temp.SetActive(true);
					shotEffectPreviewObjects[i] = temp;
				}
			}
		}
		
		if(visualPrefabs.Length > 0){
			// Example: 4 visual prefabs and a maxPlayersMax of 10 give 40 player copies under
			// visualsFolder plus 4 previews.
			visualObjects = new GameObjectForPlayer[StaticVariables.maxPlayersMax];
			visualPreviewObjects = new GameObject[visualPrefabs.Length];
			
			for(int i=0; i<visualObjects.Length; i++){
				visualObjects[i] = new GameObjectForPlayer();
			}
			
			for(int i=0; i<visualPrefabs.Length; i++){
				if(visualPrefabs[i]){
					temp = Instantiate(visualPrefabs[i]);
					temp.transform.parent = visualsFolder.transform;
					temp.SetActive(true);
					visualPreviewObjects[i] = temp;
				}
			}
			
			for(int j=0; j<visualObjects.Length; j++){
				visualObjects[j].objects = new GameObject[visualPrefabs.Length];
				
				for(int i=0; i<visualPrefabs.Length; i++){
					if(visualPrefabs[i]){
						temp = Instantiate(visualPrefabs[i]);
						temp.transform.parent = visualsFolder.transform;
						temp.SetActive(true);
						visualObjects[j].objects[i] = temp;
					}
				}
			}
		}
		
		if(celebrationPrefabs.Length > 0){
			celebrationObjects = new GameObject[celebrationPrefabs.Length];
			celebrationPreviewObjects = new GameObject[celebrationPrefabs.Length];
			
			for(int i=0; i<celebrationPrefabs.Length; i++){
				if(celebrationPrefabs[i]){
					temp = Instantiate(celebrationPrefabs[i]);
					temp.transform.parent = celebrationsFolder.transform;
					temp.SetActive(true);
					celebrationObjects[i] = temp;
					temp = Instantiate(celebrationPrefabs[i]);
					temp.transform.parent = celebrationsFolder.transform;
					temp.SetActive(true);
					celebrationPreviewObjects[i] = temp;
				}
			}
		}
		
		if(shirtNumberPrefab){
			shirtNumberObjects = new GameObject[StaticVariables.maxPlayersMax];
			shirtNumberPreviewObjects = new GameObject[1];
			
			for(int i=0; i<shirtNumberObjects.Length; i++){
				temp = Instantiate(shirtNumberPrefab);
				temp.transform.parent = shirtNumberFolder.transform;
				temp.SetActive(true);
				shirtNumberObjects[i] = temp;
			}
			
			if(shirtNumberPreviewObjects.Length > 0){
				temp = Instantiate(shirtNumberPrefab);
				temp.transform.parent = shirtNumberFolder.transform;
				temp.SetActive(true);
				shirtNumberPreviewObjects[0] = temp;
			}
		}
		
		if(emotionPrefab){
			emotionObjects = new GameObject[StaticVariables.maxPlayersMax];
			emotionPreviewObjects = new GameObject[1];
			
			for(int i=0; i<emotionObjects.Length; i++){
				temp = Instantiate(emotionPrefab);
				temp.transform.parent = emotionsFolder.transform;
				// Each per-player emotion is told its slot. The preview copy below gets -1, the
				// same value StartEmotion treats as the preview.
				temp.GetComponent<ItemEmotion>().playerIndex = i;
				temp.SetActive(true);
				emotionObjects[i] = temp;
			}
			
			if(emotionPreviewObjects.Length > 0){
				temp = Instantiate(emotionPrefab);
				temp.transform.parent = emotionsFolder.transform;
				temp.GetComponent<ItemEmotion>().playerIndex = -1;
				temp.SetActive(true);
				emotionPreviewObjects[0] = temp;
			}
		}
		
		PrepareItemsDeactivate();
    }
    
    /// <summary>
    /// Hides every entry of all ten pooled arrays, including each player's visual set.
    /// </summary>
    public virtual void PrepareItemsDeactivate(){
		for(int i=0; i<shotEffectObjects.Length; i++) shotEffectObjects[i].SetActive(false);
    	for(int i=0; i<shotEffectPreviewObjects.Length; i++) shotEffectPreviewObjects[i].SetActive(false);
    	
    	for(int player=0; player<visualObjects.Length; player++)
    		for(int i=0; i<visualObjects[player].objects.Length; i++) visualObjects[player].objects[i].SetActive(false);
    	for(int i=0; i<visualPreviewObjects.Length; i++) visualPreviewObjects[i].SetActive(false);
    	
    	for(int i=0; i<celebrationObjects.Length; i++) celebrationObjects[i].SetActive(false);
    	for(int i=0; i<celebrationPreviewObjects.Length; i++) celebrationPreviewObjects[i].SetActive(false);
    	
    	for(int i=0; i<shirtNumberObjects.Length; i++) shirtNumberObjects[i].SetActive(false);
    	for(int i=0; i<shirtNumberPreviewObjects.Length; i++) shirtNumberPreviewObjects[i].SetActive(false);
    	
		for(int i=0; i<emotionObjects.Length; i++) emotionObjects[i].SetActive(false);
    	for(int i=0; i<emotionPreviewObjects.Length; i++) emotionPreviewObjects[i].SetActive(false);
    }
    
    public virtual void StartShop(int selectedItem, bool isYourItems, bool resetType){
    	isYourItems = true;
    	// Gives the scene the shop look: this skybox, fog on, density 0.005, black fog colour.
    	// CloseShopHelper puts the prev values back.
    	RenderSettings.skybox = skyBoxMaterial;
    	RenderSettings.fog = true;
		RenderSettings.fogDensity = 0.005f;
		RenderSettings.fogColor = new UnityEngine.Color(0,0,0,1);
    	MuteEffects(false, false);
    	
    	if(!isYourItems)
    		menuState = ShopMenuState.MainShop;
    	else
    		menuState = ShopMenuState.YourItems;
    	
    	int maxItems = 0;
    	
    	// -1 requests no specific item, so scroll and selection go back to the start. resetType
    	// also returns to category 0 with the main ordering.
    	if(selectedItem == -1){
    		if(resetType){
    			mainShopSelGridInt = 0;
    			currentItemOrders = itemsOrderMain;
    		}
    		itemsScrollPosition = 0;
	    	selectedVisibleItem = 0;
	    	
	    	if(!isYourItems){ // gets the first non-empty category
	    		// Moves up through the categories until PrepareVisibleItems returns a nonzero
	    		// count. The check after the if/else is reached only for an empty category and
	    		// ends the walk once the index reaches 8; the clamp then holds it at 8.
	    		while(true){
	    			SetCurrentItemOrders(mainShopSelGridInt);
	    			maxItems = PrepareVisibleItems(isYourItems);
	    			if(maxItems == 0)
	    				mainShopSelGridInt++;
	    			else
	    				break;
					if(maxItems == 0 && mainShopSelGridInt >= 9-1) break;
				}
				if(mainShopSelGridInt >= 9-1) mainShopSelGridInt = 9-1;
			}
    	}
    	else{
	    	// A requested item is used only if its index is in range and, when showing your items,
	    	// PlayerHasItem(-1, …) confirms it is owned. Otherwise the else branch resets as for
	    	// -1.
	    	if(selectedItem >= 0 && selectedItem < items.Length &&
	    		((isYourItems && PlayerHasItem(-1, selectedItem)) || !isYourItems)){
	    		// The category index is 6 for secret items, 8 for crazy offers, and otherwise the
	    		// item's type cast to int. The ordering list below is chosen by the same tests.
	    		if(items[selectedItem].isSecret && !isYourItems)
	    			mainShopSelGridInt = 6;
	    		else if(IsItemCrazyOffer(selectedItem) && !isYourItems)
	    			mainShopSelGridInt = 8;
	    		else
	    			mainShopSelGridInt = (int)items[selectedItem].type;
	    		
	    		if(items[selectedItem].isSecret && !isYourItems)
	    			currentItemOrders = itemsOrderSecrets;
	    		else if(IsItemCrazyOffer(selectedItem) && !isYourItems)
	    			currentItemOrders = itemsOrderCrazyOffers;
				else if(items[selectedItem].type == ItemType.Main)
					currentItemOrders = itemsOrderMain;
				else if(items[selectedItem].type == ItemType.Celebration)
					currentItemOrders = itemsOrderCelebrations;
				else if(items[selectedItem].type == ItemType.ShotEffect)
					currentItemOrders = itemsOrderShotEffects;
				else if(items[selectedItem].type == ItemType.Visual)
					currentItemOrders = itemsOrderVisuals;
				else if(items[selectedItem].type == ItemType.DefaultLook)
					currentItemOrders = itemsOrderDefaultLook;
				else if(items[selectedItem].type == ItemType.Badge)
					currentItemOrders = itemsOrderBadges;
	    		else if(items[selectedItem].type == ItemType.Emotion)
					currentItemOrders = itemsOrderEmotions;
	    		
	    		maxItems = PrepareVisibleItems(isYourItems);
	    		selectedVisibleItem = 0;
				// Finds the item's position in the filtered list. If the item is not there, the
				// selection stays at 0.
				for(int i=0; i<maxItems; i++)
					if(visibleItems[i] == selectedItem){
						selectedVisibleItem = i;
						break;
					}
	    		
	    		// Integer division gives the scroll row: with itemsVisibleWidthCount 4 and the
	    		// item at position 9, the scroll starts at row 2.
	    		itemsScrollPosition = selectedVisibleItem/itemsVisibleWidthCount;
	    	}
	    	else{
	    		if(resetType){
	    			mainShopSelGridInt = 0;
	    			currentItemOrders = itemsOrderMain;
	    		}
	    		itemsScrollPosition = 0;
	    		selectedVisibleItem = 0;
	    	}
    	}
		
		// Calls the ShowDiv function of the web page hosting the player with "divLoad" and 0.
		Application.ExternalCall("ShowDiv", "divLoad", 0);
	}
	
	public virtual void CloseShopHelper() {
        RenderSettings.skybox = prevSkyBoxMaterial;
        RenderSettings.fog = prevEnableFog;
        RenderSettings.fogDensity = prevFogDensity;
        RenderSettings.fogColor = prevFogColor;
	}
    
    /// <summary>
    /// playerIndex -1 plays the preview copy with no ownership check.
    /// </summary>
    public virtual void StartEmotion(int playerIndex, int itemIndex){
    	if(playerIndex == -1){
    		emotionPreviewObjects[0].SetActive(true);
    		emotionPreviewObjects[0].GetComponent<ItemEmotion>().StartEmotion(items[itemIndex].objectIndex);
    	}
    	else if(instance.PlayerHasItem(playerIndex, itemIndex) || Network.isClient || ReplayManager.instance.isPlaying){
    		// A dedicated instance skips the visible emotion but still forwards the RPC and
    		// records the replay entry.
    		if(!GlobalManager.instance.isDedicated){
				emotionObjects[playerIndex].SetActive(true);
	    		emotionObjects[playerIndex].GetComponent<ItemEmotion>().StartEmotion(items[itemIndex].objectIndex);
			}
    		
    		if(Network.isServer) NetworkManager.instance.networkView2.RPC("AP", RPCMode.Others, playerIndex, itemIndex);
			if(ReplayManager.instance.isRecording){
				CReplayFunc replayFunc = new CReplayFunc(ReplayFunctionsSpecified.P);
				// playerIndex must fit a byte (0–255) and itemIndex must fit an Int16, or Convert
				// throws OverflowException.
				replayFunc.@params.Add(Convert.ToByte(playerIndex));
				replayFunc.@params.Add(Convert.ToInt16(itemIndex));
				ReplayManager.instance.AddReplayFunc(replayFunc);
			}
    	}
	}
	
	public virtual void ActivateEffect(int playerIndex, int effectID, ItemType type){
		// Starts the non-preview coroutine overload and returns at once.
		StartCoroutine(ActivateEffect(playerIndex, effectID, type, false));
	}
	public virtual IEnumerator ActivateEffect(int playerIndex, int effectID, ItemType type, bool isPreview){
		GameObject[] objs = null,
				 	 playerObjs = null;
		MonoBehaviour effectScript;
		
		while(isActivatingEffectsNow) yield return 0;
		isActivatingEffectsNow = true;
		
		// ShotEffect uses the shared play array even for playerIndex -1, while the other types
		// fall back to their preview arrays for -1.
		if(type == ItemType.ShotEffect) objs = (isPreview) ? shotEffectPreviewObjects : shotEffectObjects;
		else if(type == ItemType.Visual) objs = (isPreview || playerIndex == -1) ? visualPreviewObjects : visualObjects[playerIndex].objects;
		else if(type == ItemType.Celebration) objs = (isPreview || playerIndex == -1) ? celebrationPreviewObjects : celebrationObjects;
		else if(type == ItemType.Main) objs = (isPreview || playerIndex == -1) ? shirtNumberPreviewObjects : shirtNumberObjects;
		else if(type == ItemType.Emotion) objs = (isPreview || playerIndex == -1) ? emotionPreviewObjects : emotionObjects;
			
		// Example: effectID 12 with items[12].objectIndex 3 targets objs[3]. An out-of-range
		// effectID gives -1, so nothing is stopped by index and everything is just hidden.
		int index = (effectID >= 0 && effectID < items.Length) ? items[effectID].objectIndex : -1;
		
		if(type == ItemType.ShotEffect){
			// Clients wait for CheckForOtherNetworkedShotEffectObject to finish before stopping
			// anything, and they keep the flag set while waiting.
			if(!isPreview && Network.isClient)
				yield return StartCoroutine(CheckForOtherNetworkedShotEffectObject(index));
			
			// Only shot effects fill playerObjs, and it points at the same array as objs, so the
			// loop below also calls StopEffect on every other shot effect object.
			playerObjs = objs;
		}
		
		if(type == ItemType.Main){
			// Main stops the shirt number itself rather than the objectIndex entry: preview slot
			// 0, or the player's own slot.
			if(isPreview && objs[0].active)
				(objs[0].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StopNumber();
			else if(!isPreview && playerIndex >= 0 && objs[playerIndex].active)
				(objs[playerIndex].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StopNumber();
		}
		else if(index >= 0 && index < objs.Length && objs[index] && objs[index].active){
			if(type == ItemType.ShotEffect)
				(objs[index].GetComponent(typeof(ItemShotEffectScript)) as ItemShotEffectScript).StopEffect();
			else if(type == ItemType.Visual)
				(objs[index].GetComponent(typeof(ItemVisualScript)) as ItemVisualScript).StopVisual();
			else if(type == ItemType.Celebration)
				(objs[index].GetComponent(typeof(ItemCelebrationScript)) as ItemCelebrationScript).StopCelebration();
			else if(type == ItemType.Emotion)
				(objs[index].GetComponent(typeof(ItemEmotion)) as ItemEmotion).StopEmotion(true);
		}

		// Every non-null object in the chosen array is hidden. For Main this means every player's
		// shirt number.
		for(int i=0; i<objs.Length; i++){
			if(objs[i])
				objs[i].SetActive(false);
			
			if(playerObjs != null && playerObjs[i] && i != index){
				effectScript = (playerObjs[i].GetComponent(typeof(ItemShotEffectScript))) as ItemShotEffectScript;
				if(effectScript){
					(effectScript as ItemShotEffectScript).StopEffect();
				}
				
				playerObjs[i].SetActive(false);
			}
		}
		
		// The flag is cleared before AddEffectToHero starts, so that coroutine is not covered by
		// the wait above.
		isActivatingEffectsNow = false;
		// then the item's own object is shown (and sent and recorded) by AddEffectToHero
		StartCoroutine(AddEffectToHero(playerIndex, effectID, type, isPreview));
	}
	
	public virtual void DeactivateAllPreviewEffects(){
		GameObject[] objs = null;
		ItemType tempType = default(ItemType);
		// Visits the five types in turn. Each active preview object is stopped through its script,
		// then every non-null entry is hidden.
		for(int type=0; type<5; type++){
			if(type == 0) tempType = ItemType.ShotEffect;
			else if(type == 1) tempType = ItemType.Visual;
			else if(type == 2) tempType = ItemType.Celebration;
			else if(type == 3) tempType = ItemType.Main;
			else if(type == 4) tempType = ItemType.Emotion;
			
			if(tempType == ItemType.ShotEffect) objs = shotEffectPreviewObjects;
			else if(tempType == ItemType.Visual) objs = visualPreviewObjects;
			else if(tempType == ItemType.Celebration) objs = celebrationPreviewObjects;
			else if(tempType == ItemType.Main && type == 3) objs = shirtNumberPreviewObjects;
			else if(tempType == ItemType.Emotion) objs = emotionPreviewObjects;
			else continue;
			
			for(int i=0; i<objs.Length; i++){
				if(objs[i]){
					if(objs[i].active){
						if(tempType == ItemType.ShotEffect)
							(objs[i].GetComponent(typeof(ItemShotEffectScript)) as ItemShotEffectScript).StopEffect();
						else if(tempType == ItemType.Visual)
							(objs[i].GetComponent(typeof(ItemVisualScript)) as ItemVisualScript).StopVisual();
						else if(tempType == ItemType.Celebration)
							(objs[i].GetComponent(typeof(ItemCelebrationScript)) as ItemCelebrationScript).StopCelebration();
						else if(tempType == ItemType.Main && type == 3)
							(objs[i].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StopNumber();
						else if(tempType == ItemType.Emotion)
							(objs[i].GetComponent(typeof(ItemEmotion)) as ItemEmotion).StopEmotion(true);
					}
					
					objs[i].SetActive(false);
				}
			}
		}
	}

	public virtual void DeactivateAllEffectsForPlayer(int playerIndex, bool deactivateShotEffects, bool deactivateCelebrationEffects, bool deactivateShirtNumber){
		// Passes true for deactivateVisualEffects.
		DeactivateAllEffectsForPlayer(playerIndex, deactivateShotEffects,  deactivateCelebrationEffects,  deactivateShirtNumber, true);
	  }
	public virtual void DeactivateAllEffectsForPlayer(int playerIndex, bool deactivateShotEffects, bool deactivateCelebrationEffects, bool deactivateShirtNumber, bool deactivateVisualEffects){
		GameObject[] objs = null;
		ItemType tempType = default(ItemType);
		// The order is Visual, Celebration, Main, then ShotEffect (skipped unless
		// deactivateShotEffects is set), then Emotion.
		for(int type=0; type<5; type++){
			if(type == 0) tempType = ItemType.Visual;
			else if(type == 1) tempType = ItemType.Celebration;
			else if(type == 2) tempType = ItemType.Main;
			else if(type == 3) if(deactivateShotEffects) tempType = ItemType.ShotEffect; else continue;
			else if(type == 4) tempType = ItemType.Emotion;
			
			// Only Visual uses the player's own array. Celebrations, shot effects and emotions use
			// the shared arrays, so every object in them is stopped whichever player it belongs
			// to.
			if(tempType == ItemType.Visual) objs = visualObjects[playerIndex].objects;
			else if(tempType == ItemType.Celebration) objs = celebrationObjects;
			else if(tempType == ItemType.Main && type == 2) objs = shirtNumberObjects;
			else if(tempType == ItemType.ShotEffect) objs = shotEffectObjects;
			else if(tempType == ItemType.Emotion) objs = emotionObjects;
			else continue;
			
			if(tempType == ItemType.Main && type == 2){
				// Only playerIndex's shirt number is stopped and hidden, and StopNumber is called
				// whether or not it is active.
				if(deactivateShirtNumber){
					(objs[playerIndex].GetComponent(typeof(ItemShirtNumberScript)) as ItemShirtNumberScript).StopNumber();
					objs[playerIndex].SetActive(false);
				}
			}
			else{
				for(int i=0; i<objs.Length; i++){
					if(objs[i]){
						if(objs[i].active){
							if(tempType == ItemType.ShotEffect)
								(objs[i].GetComponent(typeof(ItemShotEffectScript)) as ItemShotEffectScript).StopEffect();
							else if(tempType == ItemType.Visual && deactivateVisualEffects != false)
								(objs[i].GetComponent(typeof(ItemVisualScript)) as ItemVisualScript).StopVisual();
							else if(tempType == ItemType.Celebration && deactivateCelebrationEffects != false)
								(objs[i].GetComponent(typeof(ItemCelebrationScript)) as ItemCelebrationScript).StopCelebration();
							else if(tempType == ItemType.Emotion)
								(objs[i].GetComponent(typeof(ItemEmotion)) as ItemEmotion).StopEmotion(true);
						}

						// Celebrations and visuals stay visible when their flag is false. Shot
						// effects and emotions that get this far are always hidden.
						if((tempType != ItemType.Celebration || deactivateCelebrationEffects) &&
						   (tempType != ItemType.Visual || deactivateVisualEffects))
							objs[i].SetActive(false);
					}
				}
			}
		}
	}
	
	public virtual void ChangeItemPreview(int itemID){
		// Passes false and Vector2.zero to the three-argument overload.
		ChangeItemPreview(itemID, false, Vector2.zero);
	}
}
