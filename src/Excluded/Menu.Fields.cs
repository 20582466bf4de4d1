// Not compiled: Menu.cs's copy of the menu's fields (Menu.cs is now part of Menu, whose Menu.Events.cs declares each of these once).
public partial class Menu : MonoBehaviour {
	public GUISkin skin;
	public Texture fullscreenIcon;
	public Texture logoBall3D;
	public Texture featureFrame;
	public Texture discordCups;
	/// <summary>
	/// NonSerialized means Unity neither saves menuState with the scene nor shows it in the
	/// Inspector, so it starts from the enum's default each run.
	/// </summary>
	[NonSerialized]
	public MenuState menuState;
	private MenuState prevMenuState;
	private string BAS_UserPanelNick;
	private int BAS_UserPanelTeam;
	private int BAS_UserPanelTeamPlayers;
	private string roomName;
	private string roomPassword;
	private int roomMaxPlayers;
	private bool roomShowOnList;
	private bool roomIsBeginner;
	private bool roomIsPro;
	private bool roomIsFast;
	private int showUpdateInfo;
	private string enteredPassword;
	private bool setPasswordFieldFocus;
	/// <summary>
	/// errorMessage and roomLinkGUID are likewise left out of Unity serialization, so they start
	/// empty at every launch.
	/// </summary>
	[NonSerialized]
	public string errorMessage;
	[NonSerialized]
	public string roomLinkGUID;
	private int secondMenuNumber;
	private float currentMenuXOffset;
	private float ffScale;
	private bool isGuideShort;
	private int guidePage;
	private int prevNewsNumber;
	private HostData lastCurrentHostData;
	private int filterPlayerType;
	private int filterServerMode;
	/// <summary>
	/// A single Menu reference is shared through this static field. Unity never serializes static
	/// fields, so the attribute changes nothing here.
	/// </summary>
	[NonSerialized]
	public static Menu instance;
}
