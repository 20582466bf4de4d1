using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

// BASManager's own half: the account client's state, its start and its timers, and the small checks and
// entry points the other halves and the menus call.
public partial class BASManager : MonoBehaviour
{
	public static BASManager instance;

	public CBASPlayer basPlayer;

	// the account script and the client version it is sent
	public string basSystemPath;
	public string version;
	// the salt of the signed replies: Sha1Sum(sw + signed lines + sw)
	public string sw = "zx8Wq1salt";

	public BASErrorCode BAS_ErrorCode;

	// seconds since the last request started; the menus show their buttons again after buttonTime
	public float wwwTimer;
	public float buttonTime = 10f;
	// seconds since the last refresh (o=14) and the last coins check (o=22)
	public float getInfoTimer;
	public float checkBuyCoinsTimer;
	public float getInfoPeriod = 60f;
	public float checkBuyCoinsPeriod = 30f;
	// the server's clock (seconds since 1970) as its last answer gave it
	public double serverTime;
	// the number of items the last signed answer listed
	public int it;

	public LoginFinishStatus loginFinishStatus;
	public RegisterAccountFinishStatus registerAccountFinishStatus;
	public RegisterAccountSteamFinishStatus registerAccountSteamFinishStatus;
	public PasswordChangeFinishStatus passwordChangeFinishStatus;
	public PasswordResetGenerateCodeFinishStatus passwordResetGenerateCodeFinishStatus;
	public UpdateUserPanelInfoFinishStatus updateUserPanelInfoFinishStatus;
	public UpdateUserPanelLeaveTheTeamFinishStatus updateUserPanelLeaveTheTeamFinishStatus;
	public UpdateTeamInfoFinishStatus updateTeamInfoFinishStatus;
	public RemovePlayerFinishStatus removePlayerFinishStatus;
	public DeleteTeamFinishStatus deleteTeamFinishStatus;
	public CreateTeamFinishStatus createTeamFinishStatus;
	public InvitePlayerFinishStatus invitePlayerFinishStatus;
	public TeamInvitationsFinishStatus teamInvitationsFinishStatus;
	public TeamUpgradeFinishStatus teamUpgradeFinishStatus;
	public TagAvaCheckStatus tagAvaCheckStatus;
	public GetInformationFromServerFinishStatus getInformationFromServerFinishStatus;
	public GetShopItemsInfoFinishStatus getShopItemsInfoFinishStatus;
	public BuyItemFinishStatus buyItemFinishStatus;
	public BuyCoinsFinishStatus buyCoinsFinishStatus;
	public CreateTransactionCoinsFinishStatus createTransactionCoinsFinishStatus;
	public OpenBoxFinishStatus openBoxFinishStatus;
	public AdminSearchFinishStatus adminSearchFinishStatus;

	public bool loginInProgress;
	// the tag of the newest availability check and the login of the last registration
	public string checkingTag = string.Empty;
	public string lastRegSteamLogin = string.Empty;

	public int minPasswordLength = 6;
	public int maxPasswordLength = 32;
	public int minEMailLength = 6;
	public int maxEMailLength = 64;
	public int minLoginLength = 3;
	public int maxLoginLength = 20;
	public int passwordResetCodeLength = 8;
	public int maxGoalMessageLength = 40;
	// the colour (hex) of the menus' error texts
	public string errorColor = "ff4040";

	// coins purchases
	public bool pendingRemained = true;
	public int lastTransactionCoinsID = -1;
	public string lastTransactionCoinsTypeStr = string.Empty;
	public int lastOptionID = -1;

	// ranked games (a dedicated server's)
	public string rankGameID = string.Empty;
	public string rankGamePassword = string.Empty;
	public bool isRanking;
	public bool teamsCreated;

	// matchmaking: six players split in two teams, the picked countries and field positions
	public int[] mmPlayersIndexes = new int[6];
	public int[] mmPlayersIndexesTmp = new int[6];
	public string[] mmMainCountries = { "eu", "us", "ru", "br", "tr", "pl" };
	public string[] mmEUCountries = { "at", "be", "bg", "hr", "cy", "cz", "dk", "ee", "fi", "fr", "de", "gr", "hu", "ie", "it", "lv", "lt", "lu", "mt", "nl", "pl", "pt", "ro", "sk", "si", "es", "se", "gb" };
	public bool[] mmPickedCountries = new bool[6];
	public bool[] mmPickedFieldPosition = new bool[3];
	public bool mmCanHost = true;
	public bool ignoreFieldPositions = true;

	// the country the shop prices are shown for, and the PRO settings
	public string autoCC = string.Empty;
	public string proCC = string.Empty;
	public int proHudNumber = 1;
	public string proGoalMessage = string.Empty;
	public Texture2D[] proIcons = new Texture2D[4];
	public Texture2D[] rankIconsBig = new Texture2D[7];

	public virtual void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		basSystemPath = StaticVariables.domain + "/bas/bas.php";
		version = StaticVariables.versionString;
		// the player's item list is as long as the shop's: made once the ShopManager is awake
		if (ShopManager.instance)
			basPlayer = new CBASPlayer();
	}

	public virtual void Start()
	{
		if (basPlayer == null)
			basPlayer = new CBASPlayer();
	}

	public virtual void Update()
	{
		wwwTimer += Time.deltaTime;
		getInfoTimer += Time.deltaTime;
		checkBuyCoinsTimer += Time.deltaTime;
		if (basPlayer.loginStatus != LoginStatus.Logged)
			return;
		// the refresh keeps the temporary password, invitations, items and PRO up to date
		if (getInfoTimer > getInfoPeriod) {
			getInfoTimer = 0;
			StartCoroutine(GetInformationFromServer(false));
		}
		// coins bought outside the game arrive while transactions are pending
		if (pendingRemained && checkBuyCoinsTimer > checkBuyCoinsPeriod) {
			checkBuyCoinsTimer = 0;
			StartCoroutine(CheckBuyCoins(false));
		}
	}

	// the account refresh (o=14)
	public virtual IEnumerator GetInformationFromServer(bool generatePasswordTmp)
	{
		return new GetInformationFromServerGenerator(generatePasswordTmp, this).GetEnumerator();
	}

	public virtual IEnumerator GetShopItemsInfo()
	{
		return _GetShopItemsInfo();
	}

	public virtual IEnumerator BuyItem(int itemID)
	{
		return _BuyItem(itemID);
	}

	public virtual IEnumerator CheckBuyCoins(bool onlyLastTransaction)
	{
		return _CheckBuyCoins(onlyLastTransaction);
	}

	public virtual IEnumerator OpenBox(string login, string passwordSha1, bool getItemsOnly, int boxID)
	{
		return new OpenBoxGenerator(login, passwordSha1, getItemsOnly, boxID, this).GetEnumerator();
	}

	// Back to a guest: the account's data cleared, the guest nick back, the saved login forgotten.
	public virtual void Logout()
	{
		basPlayer = new CBASPlayer();
		loginFinishStatus = LoginFinishStatus.Null;
		loginInProgress = false;
		pendingRemained = true;
		buyCoinsFinishStatus = BuyCoinsFinishStatus.Null;
		ShopManager.instance.coins = 0;
		StaticVariables.nick = StaticVariables.prevGuestNick;
		PlayerPrefs.DeleteKey("BAS_login");
		PlayerPrefs.DeleteKey("BAS_password");
		PlayerPrefs.Save();
	}

	// The PRO items come with a PRO level that has not expired.
	public virtual void AddProItems(CBASPlayer player, bool isLocal)
	{
		// a joining player's expiry is not sent: its level is the server's word
		bool active = player.proLevel > 0 && (!isLocal || player.proExpDateTime > serverTime);
		if (!active)
			return;
		for (int i = 0; i < ShopManager.instance.items.Length && i < player.items.Length; i++) {
			if (ShopManager.instance.items[i].isPro)
				player.items[i] = true;
		}
	}

	// Letters, digits and the signs of a tag, at most maxPasswordLength long.
	public virtual bool CheckPassword(string password)
	{
		return password != null && password.Length <= maxPasswordLength
			&& Regex.IsMatch(password, @"^[a-zA-Z0-9_\\\(\)\[\]\{\}\'\~\/\`\:\;\|\^\$\-\!\@\#\%\&\*\?\,\.\+\=\""<>]*$");
	}

	public virtual bool CheckEmail(string email)
	{
		return email != null && email.Length <= maxEMailLength
			&& Regex.IsMatch(email, @"^[a-zA-Z0-9._%+\-]+@[a-zA-Z0-9\-]+(\.[a-zA-Z0-9\-]+)*\.[a-zA-Z]{2,}$");
	}

	// A new login (lowercase): long enough, not too long, the characters of a tag.
	public virtual RegisterAccountErrorCode CheckRegistrationDataSteam(string login)
	{
		RegisterAccountErrorCode errorCode = RegisterAccountErrorCode.Ok;
		if (login == null)
			return RegisterAccountErrorCode.OtherError;
		if (login.Length < minLoginLength) errorCode = errorCode | RegisterAccountErrorCode.LoginTooShort;
		if (login.Length > maxLoginLength || !CheckTeamTag(login)) errorCode = errorCode | RegisterAccountErrorCode.LoginWrong;
		return errorCode;
	}

	// A changed login: a valid new login, and the nick item to pay with.
	public virtual RegisterAccountErrorCode CheckChangeNickData(string newLogin)
	{
		if (newLogin == null)
			return RegisterAccountErrorCode.OtherError;
		RegisterAccountErrorCode errorCode = CheckRegistrationDataSteam(newLogin.ToLower());
		if (ShopManager.nickID >= basPlayer.items.Length || !basPlayer.items[ShopManager.nickID]) errorCode = errorCode | RegisterAccountErrorCode.OtherError;
		return errorCode;
	}
}
