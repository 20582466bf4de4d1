using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Xunit;

// The shared classes as a player runs the game (Steam sign-in, options, a hosted room on
// the master server list), then the rules the menu and match jobs rest on.
public class SharedTests
{
	[Fact]
	public void SteamSignInNewsOptionsAndTheHostedRoomOnTheMasterServerList()
	{
		// Steam runs for a numeric user: the ticket travels as hex of "ticket:" + user
		const string user = "76561190000000555";
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable("STEAM_USER", user);
		Network.Disconnect();
		try {
			GameHost.Program.Start();
			Assert.True(Room.WaitUntil(() => GlobalManager.instance != null && GlobalManager.instance.steamTicketString != string.Empty, 30), Room.Screen());
			Assert.True(SteamManager.Initialized);
			Assert.Equal(Convert.ToHexString(Encoding.ASCII.GetBytes("ticket:" + user)), GlobalManager.instance.steamTicketString);
			// the game server read the ticket: this Steam user has no account yet
			Assert.True(Room.WaitFor("Play as Guest"), Room.Screen());
			Room.Run("click Play as Guest\nframes 5\n");
			Assert.True(Room.WaitFor("PLAY ONLINE"), Room.Screen());

			// the news and top ranks as the game server's pages give them
			HttpClient http = new HttpClient();
			string[] newsLines = http.GetStringAsync("http://" + GameServerFixture.Address + "/tools/news.txt").Result.Split('\n');
			// a guest's start-up waits for a sign-in before it loads the news: the news page as the game reads it
			GlobalManager.instance.StartCoroutine(GlobalManager.instance.LoadNews());
			Assert.True(Room.WaitUntil(() => GlobalManager.instance.newsNumber == int.Parse(newsLines[0]), 10));
			Assert.Equal(newsLines.Length - 1, GlobalManager.instance.news.Length);
			GlobalManager.instance.StartCoroutine(GlobalManager.instance.LoadTopRank());
			string top = http.GetStringAsync("http://" + GameServerFixture.Address + "/tools/top.txt").Result;
			int topCount = top == string.Empty ? 0 : top.Split('\n').Length;
			Assert.True(Room.WaitUntil(() => GlobalManager.instance.topRankPlayers.Count == topCount, 10));

			// the options dialog: a change kept by OK is saved
			bool invert = GlobalManager.instance.invertMouseY;
			Room.Run("click OPTIONS\nframes 3\nclick Invert mouse Y\nframes 2\nclick OK\nframes 3\n");
			Assert.Equal(!invert, GlobalManager.instance.invertMouseY);
			Assert.Equal(!invert ? 1 : 0, PlayerPrefs.GetInt("invertMouseY", -1));

			// a hosted room is listed with its comment: country, version, stadium, players
			Room.Run("click PLAY ONLINE\nframes 10\nclick Create Room\nframes 5\nclick Create\n");
			Assert.True(Room.WaitUntil(() => GameManager.instance != null && GameManager.instance.localPlayer != null && Network.isServer), "hosting: " + Room.Screen());
			string list = null;
			Assert.True(Room.WaitUntil(() => {
				list = http.GetStringAsync("http://" + GameServerFixture.Address + "/master/list?gameType=" + StaticVariables.gameTypeName).Result;
				return list.Contains(StaticVariables.connectedServerName);
			}, 20), "master list: " + list);
			string comment = list.Split('\n').First(l => l.Contains(StaticVariables.connectedServerName)).Split('\t')[4];
			Assert.Equal(StaticVariables.versionString, comment.Substring(3, 5));
			Assert.Equal(GameManager.instance.currentStadiumIndex, comment[8] - '0' - 1);
			Assert.Contains(StaticVariables.ColorsToHTML(StaticVariables.nick, true), StaticVariables.ColorsToHTML(comment.Substring(10), true));
		}
		finally {
			Environment.SetEnvironmentVariable("STEAM_USER", null);
			Room.Run("quit\n");
			Network.Disconnect();
		}
	}

	// ---- colour codes ----

	[Fact]
	public void ColorsToHTMLStripsTagsAndColoursAsItsCallersUseIt()
	{
		// strip (nick lists, logins, shadows)
		Assert.Equal("Bob the 3rd", StaticVariables.ColorsToHTML("^1Bob ^athe ^x3rd", true));
		// a ^ without a code stays
		Assert.Equal("a^!b", StaticVariables.ColorsToHTML("a^!b", true));
		// digits become tags, ^0 returns to the label's colour
		Assert.Equal("<color=#ff3030>Red</color> plain", StaticVariables.ColorsToHTML("^1Red^0 plain", false));
		// letters only for pro players (the black shadow ^x under a pro nick)
		Assert.Equal("Bob", StaticVariables.ColorsToHTML("^xBob", false));
		Assert.Equal("<color=#000000>Bob</color>", StaticVariables.ColorsToHTML("^xBob", false, false, true));
		// autoAddWhite: text before the first code is white
		Assert.Equal("<color=#ffffff>a</color><color=#30ff30>b</color>", StaticVariables.ColorsToHTML("a^2b", false, true));
	}

	[Fact]
	public void ColourHelpersGiveTheCodesAndColoursTheHudUses()
	{
		Assert.Equal("<color=#FFFF00FF>100</color>", StaticVariables.AddHTMLColor("100", "FFFF00FF"));
		Assert.Equal("Bob says hi", StaticVariables.RemoveBlackColor("^xBob says ^9hi"));
		Assert.Equal("ab", StaticVariables.RemoveNewLines("a\r\nb"));
		UnityEngine.Color c = StaticVariables.HexColorToColor("#FF000080");
		Assert.Equal(1f, c.r, 3);
		Assert.Equal(0f, c.g, 3);
		Assert.Equal(128 / 255f, c.a, 3);
		Assert.Equal(0f, StaticVariables.GetColorDiff(c, c, true));
		Assert.Equal("^0", StaticVariables.GetBGColor("^xDark"));
		Assert.Equal("^x", StaticVariables.GetBGColor("^4Bright"));
		Assert.Equal("^2", StaticVariables.PingToColorStr(40));
		Assert.Equal("^1", StaticVariables.PingToColorStr(400));
	}

	// ---- nicks, hashes, codes ----

	[Fact]
	public void NicksAreValidatedAndReduceToTheServersLogin()
	{
		// empty: a guest nick; too long: cut at maxLengthNick visible characters, codes kept
		Assert.StartsWith("Guest", StaticVariables.ValidateNick(string.Empty, true));
		Assert.Equal(string.Empty, StaticVariables.ValidateNick("  ", false));
		string longNick = "^1" + new string('a', 40);
		Assert.Equal("^1" + new string('a', StaticVariables.maxLengthNick), StaticVariables.ValidateNick(longNick, true));
		Assert.Equal("BobLee", StaticVariables.ValidateNick(" Bob\nLee\t", true));
		// the login: the nick without its codes, lower case (as the game server stores it)
		Assert.Equal("boblee", StaticVariables.NickToLogin("^1Bob^xLee"));
		Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", StaticVariables.Sha1Sum("abc"));
		// team shirt codes: hex of the plain tag (the server's /teams_/uploads/<code>_1.png)
		Assert.Equal("616263", StaticVariables.CipherCode("^1ABc"));
		Assert.Equal(string.Empty, StaticVariables.CipherCode(string.Empty));
	}

	[Fact]
	public void ServerDatesNumbersAndDataAreRead()
	{
		Assert.Equal(0, StaticVariables.StrDateTimeToTime("1970-01-01 00:00:00"));
		Assert.Equal(86400 + 3661, StaticVariables.StrDateTimeToTime("1970-01-02 01:01:01"));
		Assert.Equal(0, StaticVariables.StrDateTimeToTime("not a date"));
		Assert.Equal("1:05", StaticVariables.ToTimeString(65, true));
		Assert.Equal("2d 0:00:05", StaticVariables.ToTimeString(2 * 86400 + 5, false, true));
		Assert.Equal("3 days", StaticVariables.ToProEndTimeString(3 * 86400 + 100));
		Assert.Equal("1 234 567", StaticVariables.NumberToPriceFormat(1234567));
		Assert.Equal(2.5f, StaticVariables.ParseFloat("2,5"));
		// the bot profile: numbers arrive as boxed ints (the casts of GameManager.AddBot)
		StaticVariables.ParseData("{\"nickTag\":\"\",\"rank\":2,\"isAdmin\":false,\"proLevel\":0}");
		Assert.Equal(2, (int)StaticVariables.data["rank"]);
		Assert.Equal(Rank.Bot, (Rank)StaticVariables.data["rank"]);
		Assert.False((bool)StaticVariables.data["isAdmin"]);
		StaticVariables.ParseData("no json");
		Assert.Null(StaticVariables.data);
		Assert.Equal(3232235777u, StaticVariables.AddressToUInt("192.168.1.1"));
	}

	// ---- the packed network and replay encodings ----

	[Fact]
	public void PackedEncodingsRoundTripInOneByteACharacter()
	{
		foreach (float q in new[] { -1f, -0.5f, 0f, 0.3333f, 0.99f, 1f }) {
			char c = StaticVariables.FloatTo1Char(q);
			Assert.InRange((int)c, 0, 255);
			Assert.Equal(q, StaticVariables.Char1ToFloat(c), 2);
		}
		foreach (float v in new[] { -300.12f, -1f, 0f, 0.017f, 42.5f, 311.9f }) {
			char hi = StaticVariables.FloatTo2Chars(v, 0), lo = StaticVariables.FloatTo2Chars(v, 1);
			Assert.InRange((int)hi, 0, 255);
			Assert.InRange((int)lo, 0, 255);
			// replays keep each as a byte
			Assert.InRange(StaticVariables.Char2ToFloat((char)(byte)hi, (char)(byte)lo) - v, -0.01f, 0.01f);
		}
		foreach (float a in new[] { 0f, 90f, 180.5f, 359.9f, -90f, 450f }) {
			float back = StaticVariables.Char2ToAngle360(StaticVariables.Angle360To2Chars(a, 0), StaticVariables.Angle360To2Chars(a, 1));
			float diff = Math.Abs(((a % 360f + 360f) % 360f) - back);
			Assert.True(Math.Min(diff, 360f - diff) < 0.01f, a + " -> " + back);
		}
	}

	// ---- tables ----

	[Fact]
	public void TablesHoldTheNamesAndIndicesTheModesTestFor()
	{
		string[] s = StaticVariables.stadiums;
		foreach (string name in new[] { "Real Soccer", "Real Soccer N", "Real Soccer S", "Real F. Snow", "Basket Urban", "Hockey", "Zones", "Penalties",
			"Race 01", "Race 02", "Race 03", "Race Speedway", "Classic PPong", "Darts Ping Pong", "Small PPong", "Darts", "Darts 3 Balls",
			"Volleyball", "Volleyball Night", "Handball", "Battle Royale" })
			Assert.Contains(name, s);
		// the fixed indices: handball 84 and royale 85 also match by name
		Assert.Equal("Handball", s[84]);
		Assert.Equal("Battle Royale", s[85]);
		Assert.Equal(s.Length, StaticVariables.stadiumScreens.Length);
		Assert.True(s.Length > 94);
		Assert.Equal("Hockey Puck", StaticVariables.balls[18]);
		Assert.Equal("Fire Hockey Puck", StaticVariables.balls[20]);
		Assert.True(StaticVariables.balls.Length > 58);
		Assert.Equal(StaticVariables.balls.Length, StaticVariables.ballScreens.Length);
		Assert.True(StaticVariables.visibleItemsInBox >= 8);
		Assert.Equal(5, StaticVariables.versionString.Length);
	}

	// ---- the master server comment, as the server list reads it ----

	[Fact]
	public void MasterServerCommentIsReadBackByTheServerList()
	{
		StaticVariables.roomIsBeginner = true;
		string comment = StaticVariables.MasterServerComment("de", 77, false, true, " R ^1ABC ^2Bob B ^0 Ann");
		Menu list = (Menu)RuntimeHelpers.GetUninitializedObject(typeof(Menu));
		// flags: beginners 1 + dedicated 2
		Assert.Equal(3, list.RoomFlagsFromMaster(comment));
		Assert.Equal("de", comment.Substring(1, 2));
		Assert.Equal(StaticVariables.versionString, comment.Substring(3, 5));
		Assert.Equal(77, comment[8] - 0x30 - 1);
		Assert.Equal(0, comment[9] - 0x30 - 1);
		// Menu's own readers: the version is accepted, the players come back as triples
		Assert.Equal(0, list.CheckTheRoomVersionFromMaster(comment));
		Assert.Equal("R ^1ABC ^2Bob B ^0 Ann", list.PlayersInfoFromMaster(comment));
		Assert.True(list.IsPlayerOnServer(list.PlayersInfoFromMaster(comment), "^2Bob"));
		// an unknown country is two spaces (the empty flag)
		StaticVariables.roomIsBeginner = false;
		Assert.Equal("0  ", StaticVariables.MasterServerComment(string.Empty, 0, false, false, string.Empty).Substring(0, 3));
	}

	[Fact]
	public void StadiumFiltersFollowTheStadiumPicker()
	{
		GlobalManager g = (GlobalManager)RuntimeHelpers.GetUninitializedObject(typeof(GlobalManager));
		Assert.Equal(1, g.StadiumIndexToFilter(71));
		Assert.Equal(2, g.StadiumIndexToFilter(69));
		Assert.Equal(3, g.StadiumIndexToFilter(77));
		Assert.Equal(7, g.StadiumIndexToFilter(49));
		Assert.Equal(8, g.StadiumIndexToFilter(83));
		Assert.Equal(10, g.StadiumIndexToFilter(84));
		Assert.Equal(11, g.StadiumIndexToFilter(85));
	}
}
