using System;

using UnityEngine;

[Serializable]
public partial class ShopManager : MonoBehaviour
{
	// the GUI skin
	public GUISkin skin;
	// an array of item structure, which contains all the information about the items that can be bought in the shop
	// the items are sorted in the same order as in the shop database
	public CItem[] items;
	// the shop items GUI order
	public int[] itemsOrderMain;
	public int[] itemsOrderCelebrations;
	public int[] itemsOrderShotEffects;
	public int[] itemsOrderVisuals;
	public int[] itemsOrderDefaultLook;
	public int[] itemsOrderBadges;
	[NonSerialized]
	public int[] itemsOrderSecrets;
	[NonSerialized]
	public int[] itemsOrderCrazyOffers;
	public int[] itemsOrderEmotions;
	// the gold coins on the shop background image
	public Texture goldCoins;
	// the gold coins containing currently selected coins
	public Texture goldCoinsSmall;
	// gold coins levels, which change depending on the number of coins we currently have
	public Texture[] goldCoinsLevels;
	// gold coins containing currently selected coins, which change depending on the number of coins we currently have
	public Texture[] goldCoinsLevelsSmall;
	// yellow-gold left and center thingy, which we place behind the currently selected gold coin level
	public Texture goldLevel0Left;
	public Texture goldLevel0SmallLeft;
	public Texture goldLevel1Center;
	public Texture goldLevel1SmallCenter;
	// the background textures
	public Texture itemBorder;
	public Texture frameSelection;
	public Texture whiteSquare;
	public Texture whiteSquare2;
	public Texture whiteSquare3;
	public Texture shopBG;
	public Texture goldSquare;
	public Texture itemFullscreenImage;
	public Texture proShopImage;
	public Texture nickChangeImage;
	public Texture noItemIcon;
	public Texture redLine;
	public Texture redLineSmall;
	public Texture shopPromo;
	public Texture shopPromoBlue;
	public Texture shopPromoSmall;
	public Texture shopPromoSmallBlue;
	public Texture crazyOfferBG;
	public Texture mobileIcon;
	// promo online pro star circle animation
	public Texture[] promoStarCircles;
	public Texture[] promoStarCirclesEU;
	public Texture[] promoStarCirclesGB;
	public Texture[] promoStarCirclesPL;
	public Texture[] promoStarCirclesTR;
	public Texture[] promoStarCirclesPL_SMS;
	public Texture[] promoStarCirclesTR_SMS;
	// coins background image
	public Texture coinsBG;
	public Texture doubleCoinsX2;
	public Texture secretIcon;
	public Texture secretClosed;
	public Texture secretOpened;
	public Texture secretBG;
	public Texture shopIcon;
	public Texture plusIcon;
	public Texture goldenKey;
	public Texture goldenBox;
	public Texture mysticBox;
	public Texture greenBox;
	public Texture emotionalBox;
	public Texture stickerBox;
	public Texture teamBox;
	public Texture darkBox;
	public Texture shinyBox;
	public Texture monsterBox;
	public Texture whiteBox;
	public Texture proKeyBundle;
	public Texture goldenKeySmall;
	public Texture goldenBoxSmall;
	public Texture goldenBG;
	public Texture oldSchool;
	// items rarity images
	public Texture[] rarity;
	// box item rarity images - roulette
	public Texture boxRoulette;
	// point-out thing for best rarity items
	public Texture rarity5Icon;
	// stupid winning item mark for box roulette
	public Texture winItemMark;

	public Material skyBoxMaterial;
	public Texture doubleCoins;
	public Texture doubleCoinsPL;
	public Texture replayBarBlack;
	public Texture replayBar;
	public Texture kickBarFrame;
	public Texture[] badges;

	public GameObject previewObjectsFolder;

	// the preview camera object and its component
	public GameObject previewCameraPrefab;
	[NonSerialized]
	public Camera previewCamera;

	// the preview object
	public GameObject previewStadiumPrefab;
	public GameObject previewBallObject;
	public GameObject previewHeroObject;
	public GameObject previewHeroDLRedObject;
	public GameObject previewHeroDLBlueObject;
	[NonSerialized]
	public GameObject previewStadium;

	// all the preview objects folders are required for keeping everything organized
	// all the prefab objects are there because a lot of items have special effects
	// shot effects are game objects that follow the ball in the player's scene (mainly with a trail renderer)
	// a lot of shot effects from the same perpective shouldn't show up, otherwise it would look very spameffy and make the ball not visible
	// prefab object is only for displaying in fullscreen mode in the item preview field
	// normal shot effect objects are created on startup, one set for the ball and another for the preview object
	// shot effect arrays are being deleted on dedicated servers
	// visuals are similar to shot effects, but they follow players and there are separate objects for each player
	public GameObject shotEffectsFolder;
	public GameObject[] shotEffectPrefabs;
	public GameObject visualsFolder;
	public GameObject[] visualPrefabs;
	public GameObject celebrationsFolder;
	[NonSerialized]
	public GameObject[] shotEffectObjects;
	[NonSerialized]
	public GameObject[] shotEffectPreviewObjects;
	public GameObject[] celebrationPrefabs;
	[NonSerialized]
	public GameObjectForPlayer[] visualObjects;
	[NonSerialized]
	public GameObject[] visualPreviewObjects;
	[NonSerialized]
	public GameObject[] celebrationObjects;
	[NonSerialized]
	public GameObject[] celebrationPreviewObjects;

	public GameObject shirtNumberFolder;
	public GameObject shirtNumberPrefab;
	[NonSerialized]
	public GameObject[] shirtNumberObjects;
	[NonSerialized]
	public GameObject[] shirtNumberPreviewObjects;

	public GameObject emotionsFolder;
	public GameObject emotionPrefab;
	[NonSerialized]
	public GameObject[] emotionObjects;
	[NonSerialized]
	public GameObject[] emotionPreviewObjects;

	// add and remove the amount of coins shown in the shop
	[NonSerialized]
	public int coins;
	[NonSerialized]
	public int lastAddedCoins;

	// the shop state variables
	// menu state - the state of the shop(buying items, item preview selection, item buy screen, etc.)
	// main shop selection grid string and int - goes along with the main item menu screen - which type of items we're selecting
	[NonSerialized]
	public ShopMenuState menuState = ShopMenuState.Off;
	[NonSerialized]
	public int mainShopSelGridInt = 0;
	[NonSerialized]
	public string[] mainShopSelGridStr = new string[]{"Main Items", "Celebrations", "Shot Effects", "Visuals", "Default Look", "Badges", "Secrets", "Emotions", "Crazy Offers"};

	// material colors for the default looks in the shop
	public DefaultLookMaterials[] defaultLookMaterials;

	// the items ID order that is currently viewable
	[NonSerialized]
	public int[] currentItemOrders;
	// the items ID's that are currently viewable
	[NonSerialized]
	public int[] visibleItems;
	// ID's of promo items
	[NonSerialized]
	public int[] promoItems;
	[NonSerialized]
	public int[] promoOtherItems;
	// length
	[NonSerialized]
	public int visibleItemsLength = 0;
	[NonSerialized]
	public int promoItemsLength = 0;
	[NonSerialized]
	public int promoOtherItemsLength = 0;

	// space between images
	[NonSerialized]
	public int itemsVisibleHeightCount = 3;
	[NonSerialized]
	public int itemsVisibleWidthCount = 3;
	[NonSerialized]
	public int itemsPositionHeight = 120;
	[NonSerialized]
	public int itemsPositionWidth = 120;
	// the page where the player is scrolling
	[NonSerialized]
	public int itemsScrollPosition;
	// which item in the visible item ID's are we selecting?
	[NonSerialized]
	public int selectedVisibleItem;
	// if we got new item, then show that another item is accessible
	[NonSerialized]
	public bool hasNewItem = false;

	// the ID of the last selected item
	[NonSerialized]
	public int lastPreviewItemID = -1;
	// the preview timer, will be set back to zero each time when we change the shop state
	[NonSerialized]
	public float previewTimer;

	// previous state of fog settings - we turn those off when in the shop
	[NonSerialized]
	public bool prevEnableFog;
	[NonSerialized]
	public float prevFogDensity = 0.005f;
	[NonSerialized]
	public Color prevFogColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	[NonSerialized]
	public Material prevSkyBoxMaterial;

	// scrolling position for the fullscreen resolution selection
	[NonSerialized]
	public Vector2 fullscreenScroll;
	// the currently selected resolution in the options
	[NonSerialized]
	public int selectedResolution = 0;
	[NonSerialized]
	public int currentSelectedResolution = 0;
	[NonSerialized]
	public string[] resolutionStrings;
	[NonSerialized]
	public int[] resolutionIndexes;
	[NonSerialized]
	public int resWidth;
	[NonSerialized]
	public int resHeight;
	[NonSerialized]
	public int resRefreshRate;
	[NonSerialized]
	public bool showFullscreenDialog = true;
	[NonSerialized]
	public bool currentShowFullscreenDialog = true;

	// if it's -1, then it's inactive
	// the ID of the default look which has been selected
	// shirt number
	[NonSerialized]
	public int defaultLookID = -1;
	[NonSerialized]
	public int selectedShirtNumber;

	// item changer
	[NonSerialized]
	public ItemType itemChangerLastType;	// last item changed type
	[NonSerialized]
	public float itemChangerShowTimer;	// show timer for item changer - 0-20 numbers
	[NonSerialized]
	public float itemChangerLastChangeTimer;	// current timer until the last change
	[NonSerialized]
	public bool itemChangerDoChange;	// should we do changes?
	[NonSerialized]
	public float itemChangerChangeTime = 2f;	// the total time which it takes to change all the items
	[NonSerialized]
	public float itemChangerShowTime = 2f;	// the total time which it takes to show a muriad of items
	[NonSerialized]
	public int itemChangerShowCount = 9;	// how many items should we have as the showed object at once?
	
	// promo items
	[NonSerialized]
	public int promoColumnMax = 3;	// the max amount of promo items if promo item length is less than 3
	[NonSerialized]
	public float promoPreviewTimer = 99999.0f;	// preview timer
	[NonSerialized]
	public float promoColumnTimer = 99999.0f;	// update timer for promo column if we have less than promoColumnMax items
	[NonSerialized]
	public float doubleCoinsPreviewTimer = 0f;
	[NonSerialized]
	public int promoItemID;

	// velocity sync
	[NonSerialized]
	public bool velocitySync = false;
	[NonSerialized]
	public Vector3 velocityToSync;

	// effects variables
	[NonSerialized]
	public bool muteEffects = false;
	[NonSerialized]
	public bool currentMuteEffects = false;

	// speedometer variables
	[NonSerialized]
	public bool showSpeedometer = true;

	// preview palyer
	[NonSerialized]
	public CPlayer previewPlayer;

	// secrets
	[NonSerialized]
	public string secretName = "???";
	[NonSerialized]
	public string redPriceColor = "FF0000FF";
	[NonSerialized]
	public string whitePriceColor = "FFFFFFFF";
	[NonSerialized]
	public string yellowPriceColor = "FFFF00FF";

	// pro hud information
	[NonSerialized]
	public string selectedProCC = string.Empty;
	[NonSerialized]
	public string selectedProGoalMessage = string.Empty;
	[NonSerialized]
	public int selectedProHudNumber;
	[NonSerialized]
	public int selectedCCScrollPosition = 0;

	// open secret variables
	[NonSerialized]
	public int lastBuyItemID = -1;
	[NonSerialized]
	public float openSecretTimer = -1f;
	[NonSerialized]
	public float openSecretTime = 7f;

	// box IDs
	public static int fullscreenID = 110;
	public static int shirtNumberID = 121;
	public static int pro1ID = 220;
	public static int pro2ID = 221;
	public static int pro3ID = 222;
	public static int pro4ID = 223;
	public static int goldenKeyID = 241;
	public static int cameraID = 267;
	public static int nickID = 352;
	public static int goldenBoxID = 242;
	public static int mysticBoxID = 354;
	public static int greenBoxID = 370;
	public static int emotionalBoxID = 376;
	public static int stickerBoxID = 393;
	public static int teamBoxID = 411;
	public static int darkBoxID = 427;
	public static int shinyBoxID = 443;
	public static int monsterBoxID = 459;
	public static int whiteBoxID = 634;
	public static int oldSchoolID = 377;
	public static int shirtGrassID = 394;
	public static int shirtNetID = 395;
	public static int ball3DCelebrationID = 635;
	public static int ball3DBadgeID = 636;

	// box opening variables
	[NonSerialized]
	public int[] boxItemsIndexes;
	[NonSerialized]
	public int winIndex = -1;
	[NonSerialized]
	public OpenBoxStage openBoxStage = OpenBoxStage.Null;
	// box roulette variables
	[NonSerialized]
	public int boxRouletteWinIndex = -1;
	[NonSerialized]
	public int boxRouletteRand;
	[NonSerialized]
	public float boxRouletteTimer;
	[NonSerialized]
	public float boxRouletteWinTimer;
	[NonSerialized]
	public float boxRouletteDecell;
	// the amount of visible items in that box
	[NonSerialized]
	public int boxItemsCount = -1;
	[NonSerialized]
	public float boxRouletteMaxSpeed = 8f;

	// special offers
	// crazy offer variables
	[NonSerialized]
	public bool crazyOffers;
	[NonSerialized]
	public int crazyOffersCount;
	[NonSerialized]
	public int crazyOffersCountReal;
	[NonSerialized]
	public int[] crazyOffersList;
	[NonSerialized]
	public float crazyOffersGetTimer;

	[NonSerialized]
	public int lastOpenedBoxID = -1;
	[NonSerialized]
	public int activeBoxID = -1;

	[NonSerialized]
	public static ShopManager instance;

	public virtual void Awake ()
	{
		// Only the first ShopManager survives scene loads; any later copy destroys itself and
		// returns before touching shared state.
		if (instance == null)
			instance = this;
		else
		{
			Destroy( gameObject );
			return;
		}
		DontDestroyOnLoad( gameObject );

		// Dedicated servers skip the preview camera and stadium, because nothing is ever rendered
		// there.
		if(!GlobalManager.instance.isDedicated) {
			// the preview camera object and its component
			GameObject go = (GameObject) GameObject.Instantiate( previewCameraPrefab );
			go.name = "Preview Camera";
			go.transform.parent = previewObjectsFolder.transform;
			previewCamera = go.GetComponent<Camera>();
			// the preview stadium object
			GameObject previewAL = (GameObject) GameObject.Instantiate( previewStadiumPrefab );
			previewAL.name = "Preview Stadium";
			previewAL.transform.parent = previewObjectsFolder.transform;
			previewStadium = previewAL;
		}

		// create the visible items and promo items arrays
		visibleItems = new int[items.Length + 1]; // need to have one more array size, because we have the decrease function
		promoItems = new int[items.Length];
		promoOtherItems = new int[items.Length];

		// initialize the preview player
		previewPlayer = new CPlayer();
		
		// empty items with database
		PrepareItems();
		
		// secret items
		int length = 0;
		// First pass only counts secret items so the order array can be sized exactly; the second
		// pass fills it with their item indexes.
		for(int i = 0; i < items.Length; i++)
		{
			if(items[i].isSecret) length++;
		}
		itemsOrderSecrets = new int[length];
		int o = 0;
		for(int i = 0; i < items.Length; i++)
		{
			if(items[i].isSecret)
			{
				itemsOrderSecrets[o++] = i;
			}
		}
		// The secret order is shuffled once per run, so secrets do not appear in database order.
		StaticVariables.RandomizeBuiltinArrayInt(itemsOrderSecrets);
		
		// box items
		boxItemsIndexes = new int[StaticVariables.visibleItemsInBox];
		
		// On a dedicated server the preview folder is destroyed and the effect prefab references
		// are cleared so they are not kept alive; this runs after PrepareItems and the secret
		// list, which still need the items array.
		if(GlobalManager.instance.isDedicated) {
			Destroy(previewObjectsFolder);
			for(int l = 0; l < shotEffectPrefabs.Length; l++) shotEffectPrefabs[l] = null;
			for(int l = 0; l < visualPrefabs.Length; l++) visualPrefabs[l] = null;
			for(int l = 0; l < celebrationPrefabs.Length; l++) celebrationPrefabs[l] = null;
			previewStadium = null;
		}
		
		// crazy offers
		crazyOffersList = new int[items.Length];
		// A value of -1 marks an empty crazy offer slot.
		for(int i = 0; i < crazyOffersList.Length; i++) crazyOffersList[i] = -1;
	}

	/// <summary>
	/// Prices are reset to -1 at startup so nothing shows as bought or discounted until real prices
	/// arrive; prevPrice and promoEndTime are reset too so no promo condition can pass on stale
	/// data.
	/// </summary>
	public virtual void Start()
	{
		//clear all old prices
		for ( int i = 0; i < items.Length; i++ ) {
			//set old prices to -1 so there would be no confusion over it when starting up the menu
			items[i].price = -1;
			// for fixing the price promo
			items[i].prevPrice = -1;
			items[i].promoEndTime = -1;
		}
		
		// get the game total and approved resolutions
		// then from each list: add the approved one to the list and save it's ID seperately for showing fullscreen effect
		// get the total count of resolutions
		int count = 0;
		// Resolutions below the minimum size are skipped; counting first lets both arrays be sized
		// exactly, and both loops must use the same filter or the second loop overruns.
		for(int i = 0; i < Screen.resolutions.Length; i++) {
			if(Screen.resolutions[i].width >= StaticVariables.minWidth && Screen.resolutions[i].height >= StaticVariables.minHeight)
				count++;
		}
		// create the strings array based of the resolutions array
		int z = 0;
		resolutionStrings = new string[count];
		resolutionIndexes = new int[count];
		for(int i = 0; i < Screen.resolutions.Length; i++) {
			if(Screen.resolutions[i].width >= StaticVariables.minWidth && Screen.resolutions[i].height >= StaticVariables.minHeight)
			{
				// Refresh rate is appended only when reported as positive, e.g. "1920x1080 60Hz",
				// otherwise "1280x720 " with a trailing space.
				resolutionStrings[z] = Screen.resolutions[i].width + "x" + Screen.resolutions[i].height + " " + (Screen.resolutions[i].refreshRate > 0 ? Screen.resolutions[i].refreshRate + "Hz" : string.Empty);
				// resolutionIndexes maps a list entry back to its index in Screen.resolutions,
				// since filtered entries shift positions.
				resolutionIndexes[z] = i;
				z++;
			}
		}
		
		// load all save options
		LoadResolutionPrefs();
	}

	int[] incs = new int[16];
	
	public virtual void Update ()
	{
		if(GlobalManager.instance.isDedicated) return;
		
		// MainShop is immediately turned into YourItems each frame, so the update logic below only
		// ever runs in the YourItems state.
		if(menuState == ShopMenuState.MainShop) menuState = ShopMenuState.YourItems;
		
		CrazyOffersService();
		
		// change preview timers
		previewTimer += StaticVariables.delta;
		if(openSecretTimer >= 0f) openSecretTimer += StaticVariables.delta;
		
		// update the current item orders
		switch(menuState)
		{
		case ShopMenuState.MainShop :
		case ShopMenuState.YourItems :
			// Wheel down or the down arrow moves one row forward; no bounds are applied here, so
			// itemsScrollPosition can go negative or past the end.
			if(Input.GetAxis ("Mouse ScrollWheel") < 0 || Input.GetKeyUp(KeyCode.DownArrow))
			{
				itemsScrollPosition++;
			} else if(Input.GetAxis ("Mouse ScrollWheel") > 0 || Input.GetKeyUp(KeyCode.UpArrow))
			{
				itemsScrollPosition--;
			}
			break;
		}
		
		// update the item changer
		ItemChangerUpdateService();

		// mute effects
		if(GlobalManager.instance.GetKeyUp(Keys.HideEffects) && GameManager.instance != null)
		{
			MuteEffects(!currentMuteEffects, true);
			SavePrefs();
			if(GameManager.instance != null) GameManager.instance.hideEffectsInfoTimer = 0;
		}
		
		// promo items
		// fill in the promo items if we're not in the game
		if(GameManager.instance == null)
		{
			bool hasSecretItem = false;
			promoItemsLength = 0;
			// add promo items
			for(int i = 0; i < items.Length; i++) {
				// An item counts as a promo when it has a real earlier price, the current price is
				// not higher, and the promo has not yet ended.
				if(
					// item has to be reduced from its price
					items[i].prevPrice > 0 && items[i].price <= items[i].prevPrice
					// the promo end time should be larger than 0 and not less or equal to the server time
					&& items[i].promoEndTime > 0 && items[i].promoEndTime > BASManager.instance.serverTime
					// special items have to be availible
					&& (!crazyOffers || IsItemCrazyOffer(i))
					// we need to be logged in and shouldn't have this item
					&& (BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged || !PlayerHasItem(-1, i))
					// shouldn't be some special promo item
					&& (!crazyOffers || (items[i].promoEndTime - BASManager.instance.serverTime < 8640000))
				) {
					promoItems[promoItemsLength] = i;
					promoItemsLength++;
					if(items[i].isSecret) hasSecretItem = true;
				}
			}
			promoPreviewTimer += StaticVariables.delta;
			promoColumnTimer += StaticVariables.delta;
			doubleCoinsPreviewTimer += StaticVariables.delta;

			// The sort takes inclusive bounds, so the upper bound is length - 1; with no promos
			// this is -1.
			ShellsortPromoItems(promoItems, 0, promoItemsLength - 1);
			// fill if empty
			if(promoItemsLength < promoColumnMax)
			{
				// only fill every 7 seconds if preview timer has reached it
				if(promoColumnTimer >= 7f)
				{
					promoColumnTimer = 0;
					
					promoOtherItemsLength = 0;
					// add other promo item IDs which should not be in promoItems
					for(int i = 0; i < items.Length; i++) {
						if(
							// not a promo item or not a valid promo item
							items[i].price > items[i].prevPrice || items[i].prevPrice == 0 || items[i].promoEndTime <= BASManager.instance.serverTime
						) {
							// An expired or invalid discount is reverted by restoring the earlier,
							// higher price.
							if(items[i].prevPrice > items[i].price) items[i].price = items[i].prevPrice;
							if(
								(BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged
								|| !PlayerHasItem(-1, i))
								&& i != fullscreenID
								&& i != cameraID
							) {
								promoOtherItems[promoOtherItemsLength] = i;
								promoOtherItemsLength++;
							}
						}
					}
					
					// randomize others array
					StaticVariables.RandomizeIntArray( promoOtherItems, promoOtherItemsLength );
				}
				
				// add random items if they're availible
				int missingItems = promoColumnMax - promoItemsLength;
				for( int i = 0; i < missingItems && i < promoOtherItemsLength; i++ ) {
					promoItems[promoItemsLength] = promoOtherItems[i];
					promoItemsLength++;
				}
			}
		}
	}

	/// <summary>
	/// Draws the shop screen for the current state; called from the GUI pass, not from Update.
	/// </summary>
	public virtual void OnGUIService ()
	{
		// Nothing is drawn while the admin console is open or on a dedicated server.
		if(AdminManager.instance.activeConsole) return;
		if(GlobalManager.instance.isDedicated) return;
		
		switch (menuState)
		{
		// the main shop state
		case ShopMenuState.MainShop:
			ShowBackground();
			MenuMainShop( false );
			break;
			
		// your items state
		case ShopMenuState.YourItems:
			ShowBackground();
			MenuMainShop( true );
			break;
			
		// the items buying finship
		case ShopMenuState.BuyItemFinish:
			ShowBackground();
			// Screens without an item grid pass -1 to clear the 3D preview.
			ChangeItemPreview(-1);
			MenuBuyItemFinish();
			break;
		// the coins buying finish
		case ShopMenuState.BuyCoinsFinish:
			ShowBackground();
			ChangeItemPreview(-1);
			MenuBuyCoinsFinish();
			break;
		// creating transaction of the coins buying finish
		case ShopMenuState.CreateTransactionCoinsFinish:
			ShowBackground();
			ChangeItemPreview(-1);
			MenuCreateTransactionCoinsFinish();
			break;
			
		// login window to show informational notes
		case ShopMenuState.LoginNeedInfoMainShop:
		case ShopMenuState.LoginNeedInfoBuy:
			ShowBackground();
			ChangeItemPreview(-1);
			// After the login info, the main shop variant returns to MainShop and the buy variant
			// returns to BuyCoins.
			LoginNeedInfo((menuState == ShopMenuState.LoginNeedInfoMainShop ? ShopMenuState.MainShop : ShopMenuState.BuyCoins));
			break;
			
		// coins need info //
		case ShopMenuState.CoinsNeedInfoBuy:
			ShowBackground();
			ChangeItemPreview(-1);
			CoinsNeedInfo();
			break;
		
		// view the buy coins menu
		case ShopMenuState.BuyCoins:
			ShowBackground();
			ChangeItemPreview(-1);
			BuyCoins();
			break;
		
		// view the buy coins SMS menu
		case ShopMenuState.BuyCoinsSMS:
			ShowBackground();
			ChangeItemPreview(-1);
			BuyCoinsSMS();
			break;
			
		// view fullscreen options
		case ShopMenuState.FullscreenOptions:
			ShowBackground();
			ChangeItemPreview(-1);
			if(FullscreenOptions()) this.menuState = ShopMenuState.YourItems;
			break;
		
		// show the shirt number options
		case ShopMenuState.ShirtNumberOptions:
			ShowBackground();
			ChangeItemPreview(-1);
			if(ShirtNumberOptions(true)) this.menuState = ShopMenuState.YourItems;
			break;
		
		// SMS not working :( //
		case ShopMenuState.SMSNotWorking:
			ShowBackground();
			ChangeItemPreview(-1);
			SMSNotWorking();
			break;
		
		// PSC/MicroSpend information //
		case ShopMenuState.PSCInfo:
			ShowBackground();
			ChangeItemPreview(-1);
			PSCInfo();
			break;
		
		// support //
		case ShopMenuState.Support:
			ShowBackground();
			ChangeItemPreview(-1);
			Support();
			break;

		// box system
		case ShopMenuState.OpenSecret:
			ShowBackground();
			ChangeItemPreview(-1);
			OpenSecret();
			break;

		// Officials, VIP/vipPlus options
		case ShopMenuState.ProOptions:
			ShowBackground();
			ChangeItemPreview(-1);
			if(ProOptions(true)) menuState = ShopMenuState.MainShop;
			break;
			
		// box item roulette
		case ShopMenuState.OpenBox:
			ShowBackground();
			ChangeItemPreview(-1);
			// When the roulette finishes, the shop reopens focused on the opened box.
			if(OpenBox(true, activeBoxID))
			{
				menuState = ShopMenuState.MainShop;
				StartShop(activeBoxID, true, false);
			}
			break;

		// the shop has just been turned off
		case ShopMenuState.JustOff:
			ChangeItemPreview(-1);
			break;

		// basically the shop is off, so we don't need to do anything here.
		case ShopMenuState.Off :
			// While off, the preview is cleared only during a game.
			if(GameManager.instance != null) ChangeItemPreview(-1);
			// in the main menu, the promo panel
			PromoPreviewGUI();
			break;
		}
		
		// ball with the effect you changed so you could see what's happening.
		ItemChangerGUIService();
		
		// preview
		if(visibleItemsLength > 0)
		{
			// the item preview
			if(previewCamera.gameObject.active && menuState != ShopMenuState.IconGenerator)
			{
				switch(menuState) {
				case ShopMenuState.MainShop :
				case ShopMenuState.YourItems :
					previewCamera.rect = new Rect( (Screen.width*0.5f-399)/Screen.width, (Screen.height*0.5f-87)/Screen.height, 0.42f*(960f/Screen.width), 0.5f*(600f/Screen.height) );
					previewCamera.Render();
					break;
				}
			}
			
			// the badge
			if(
				(menuState == ShopMenuState.MainShop ||  menuState == ShopMenuState.YourItems)
				&& selectedVisibleItem >= 0 && selectedVisibleItem < visibleItems.Length
				&& visibleItems[selectedVisibleItem] >= 0 && visibleItems[selectedVisibleItem] < items.Length
			)
			 if((menuState == ShopMenuState.MainShop && !items[visibleItems[selectedVisibleItem]].isSecret)
			   || menuState == ShopMenuState.YourItems)
				if(items[visibleItems[selectedVisibleItem]].type == ItemType.Badge)
					DrawBadgePreview(
						new Rect(Screen.width * 0.5f - 400, Screen.height * 0.5f - 216, 405, 305)
						, new Vector2(95, 128.5f)
						, visibleItems[selectedVisibleItem]
						, false);
			
			// for item promo
			if(menuState == ShopMenuState.MainShop
				// if the item is a valid dressing
				&& selectedVisibleItem >= 0 && selectedVisibleItem < visibleItems.Length
				&& visibleItems[selectedVisibleItem] >= 0 && visibleItems[selectedVisibleItem] < items.Length
				// item has to be reduced from its price
				&& items[visibleItems[selectedVisibleItem]].prevPrice > 0 && items[visibleItems[selectedVisibleItem]].price <= items[visibleItems[selectedVisibleItem]].prevPrice
				// the promo end time should be larger than the server time
				&& items[visibleItems[selectedVisibleItem]].promoEndTime > BASManager.instance.serverTime
			)
			{
				Rect rect = new Rect(Screen.width * 0.5f - 399, Screen.height * 0.5f - 214, shopPromo.width, shopPromo.height - 0.5f);
				DrawPromoSquare(rect,  visibleItems[selectedVisibleItem], false);
			}
		}
	}

	/// <summary>
	/// Fills the shared preview player with the current player's name, pro level and rank data, but
	/// with the given badge, then draws it in a preview box.
	/// </summary>
	public virtual void DrawBadgePreview(Rect rect, Vector2 playerOffset, int itemID, bool isSmall)
	{
		// init flag
		if(previewPlayer.flagTexture == null) previewPlayer.SetFlag(StaticVariables.countryCode);
		
		// set values to the player object
		if(BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged) {
			// A logged-in name is the tag colours, then " ^0" when a tag exists, then the nick
			// colours.
			previewPlayer.nick = BASManager.instance.basPlayer.currentTagColors + (BASManager.instance.basPlayer.currentTagColors != string.Empty ? " ^0" : string.Empty) + BASManager.instance.basPlayer.nickColors;
			previewPlayer.basPlayer.rank = Rank.User;
			previewPlayer.basPlayer.loginStatus = LoginStatus.Logged;
		}
		else {
			previewPlayer.nick = StaticVariables.nick;
		}
		previewPlayer.basPlayer.currentBadgeID = itemID;
		previewPlayer.basPlayer.proLevel = BASManager.instance.basPlayer.proLevel;
		previewPlayer.basPlayer.rankPoints = BASManager.instance.basPlayer.rankPoints;
		previewPlayer.basPlayer.rankGames = BASManager.instance.basPlayer.rankGames;
		
		GUI.Box( rect, string.Empty, "PreviewBox" );
		GlobalManager.instance.ShowPlayer(new Rect( rect.x + playerOffset.x, rect.y + playerOffset.y, 220f, 30f ), previewPlayer, -1, -1);
	}
}
