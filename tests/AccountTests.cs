/*
 * End-to-end tests that run the game in this process through GameHost.Program and
 * EngineLoop.RunFrame, and check the account features against GameServerFixture. They drive
 * BASManager's coroutines directly or the menu through GUIRecorder, then check the status fields,
 * the player object and the rows the fixture stores. Each test first calls StartGame, or
 * StartAsAdmin, which calls it; no use of Bas or Player is valid before that. Helpers build on
 * each other: Register ends in SignIn, and TeamWithInvitation combines Register, CreateTeam and
 * InvitePlayer. The users counter, the log and adminSteam are static and shared by every test in
 * the run, while Dispose resets stderr, STEAM_USER and any network session after each test.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The account jobs, each from the start through the host and the game server stand-in
// (tests/GameServerFixture.cs), then the rules they rest on.
public class AccountTests : IDisposable
{
	/// <summary>
	/// This counter is shared by NewSteamUser and NewLogin. Interlocked keeps the values distinct
	/// even when tests run at once, and the random part lowers the chance of matching an account
	/// from an earlier run.
	/// </summary>
	static int users;
	/// <summary>
	/// StartGame replaces this writer with a new one, so failure messages in Until and WaitFor show
	/// only the current game's output.
	/// </summary>
	static StringWriter log = new StringWriter(); // what the game wrote on stderr
	/// <summary>
	/// The real stderr is captured once at class load so that Dispose can restore it after
	/// StartGame has redirected it.
	/// </summary>
	static readonly TextWriter stderr = Console.Error;

	// the next test starts from the settings it was given
	public void Dispose()
	{
		// xUnit disposes the test class instance after each test, so this runs between tests.
		Console.SetError(stderr);
		Environment.SetEnvironmentVariable("STEAM_USER", null);
		// Disconnecting here stops a room hosted by one test from carrying into the next.
		if (Network.peerType != NetworkPeerType.Disconnected)
			Network.Disconnect();
	}

	// ---- the game and its account client ----

	// A fresh game at the menu; the Steam user is the one the game signs in with.
	static void StartGame(string steamUser = null)
	{
		// Each start gets its own prefs file named with a GUID. A saved sign-in from an earlier
		// start therefore cannot sign this game in.
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")));
		// Passing null removes the variable, so a game started without a Steam user sees none.
		Environment.SetEnvironmentVariable("STEAM_USER", steamUser);
		Console.SetError(log = new StringWriter());
		GameHost.Program.Start();
		// This allows up to 600 frames for the menu scene to load and for BASManager to exist.
		Until(() => BASManager.instance != null && Application.loadedLevelName == "MenuServerList", 600);
		Frames(30);
		// a sign-in the game starts by itself ends first
		Until(() => !BASManager.instance.loginInProgress);
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			EngineLoop.RunFrame();
	}

	// runs frames (in real time: the requests are real) until the condition holds
	static void Until(Func<bool> condition, int maxFrames = 1000)
	{
		// The condition is tested before each frame. The loop ends early once it holds, or after
		// maxFrames frames with 5 ms sleeps between them (at least about 5 s for the default
		// 1000).
		for (int i = 0; i < maxFrames && !condition(); i++) {
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
		// The final check lets a condition that became true on the last frame pass.
		Assert.True(condition(), "timed out; the game's log:\n" + log);
	}

	// runs a coroutine of the account client as the screen starts it, until it ends
	static void Run(IEnumerator job)
	{
		bool done = false;
		// The job runs inside Then, so done flips only after the job's own coroutine has finished.
		BASManager.instance.StartCoroutine(Then(job, () => done = true));
		Until(() => done);
	}

	static IEnumerator Then(IEnumerator job, Action after)
	{
		// Yielding a started coroutine waits until that coroutine ends before after runs.
		yield return BASManager.instance.StartCoroutine(job);
		after();
	}

	static string ScreenText()
	{
		// Two frames run first so the recorder holds a drawing made after the last change.
		Frames(2);
		return GUIRecorder.ScreenText();
	}

	static BASManager Bas => BASManager.instance;
	static CBASPlayer Player => BASManager.instance.basPlayer;

	// ---- accounts ----

	// the sign-in ticket of a Steam user: hex of "ticket:" + id
	static string Ticket(string steamUser) => Convert.ToHexString(Encoding.ASCII.GetBytes("ticket:" + steamUser));

	/// <summary>
	/// The id is "7656", then the counter, then "0", then six random digits; a counter of 3 and a
	/// random value of 123456 give "765630123456".
	/// </summary>
	static string NewSteamUser() => "7656" + Interlocked.Increment(ref users) + "0" + System.Random.Shared.Next(100000, 999999);

	/// <summary>
	/// This gives logins such as "acc4x1234". ATakenLoginIsRefused depends on the server treating
	/// "ACC4X1234" as the same login.
	/// </summary>
	static string NewLogin() => "acc" + Interlocked.Increment(ref users) + "x" + System.Random.Shared.Next(1000, 9999);

	// registers login for a new Steam user (password "secret1") and signs in; returns the Steam user
	static string Register(string login, int coins = 0, params int[] items)
	{
		string steam = NewSteamUser();
		// Coins and items are granted before registering so the new account comes with them.
		GameServerFixture.Grant(login, coins, items);
		// The password goes out as the SHA-1 of "secret1", which ChangePassword and
		// AWrongOldPasswordIsRefused then use as the old password.
		Run(Bas.RegisterAccountSteam(Ticket(steam), login, StaticVariables.Sha1Sum("secret1")));
		Assert.Equal(RegisterAccountSteamFinishStatus.OK, Bas.registerAccountSteamFinishStatus);
		SignIn(steam);
		return steam;
	}

	static void SignIn(string steam)
	{
		// This waits for any sign-in already running to end before starting another.
		Until(() => !Bas.loginInProgress);
		Run(Bas.LoginSteam(Ticket(steam)));
		// Both the request status and the player's status must show a signed-in account; the log
		// is added to explain a failure.
		Assert.True(Bas.loginFinishStatus == LoginFinishStatus.OK && Player.loginStatus == LoginStatus.Logged,
			Bas.loginFinishStatus + " " + Player.loginStatus + "; the game's log:\n" + log);
	}

	static string CreateTeam(string tag)
	{
		// The first two letters get colour ^1 and the rest ^2; the tag "t12345" gives
		// "^1t1^22345". The tag needs at least two characters, or Substring throws.
		string tagColors = "^1" + tag.Substring(0, 2) + "^2" + tag.Substring(2);
		// The availability check must pass before the team is created.
		Run(Bas.CheckTagAvailability(tag));
		Assert.Equal(TagAvaCheckStatus.Checked_OK, Bas.tagAvaCheckStatus);
		Run(Bas.CreateTeam(tag, tagColors, "Team " + tag.ToUpper()));
		Assert.Equal(CreateTeamFinishStatus.OK, Bas.createTeamFinishStatus);
		return tagColors;
	}

	static string NewTag() => "t" + System.Random.Shared.Next(10000, 99999);

	/// <summary>
	/// This counts the entries of a named team list on the player, using the same arguments as the
	/// direct check in the first test.
	/// </summary>
	static int Teams(string list) => Player.ArrayToStringArray(list, 0, false, string.Empty, true).Length;

	// an owner's team with a second account invited (and, if accepted, joined); the owner is signed in at the end
	static (string owner, string member, string memberLogin, string tagColors) TeamWithInvitation(bool accept)
	{
		string memberLogin = NewLogin();
		// The member registers first, so the owner, registered second, is the one signed in when
		// the team is created.
		string member = Register(memberLogin);
		string owner = Register(NewLogin());
		string tagColors = CreateTeam(NewTag());
		// The invitation is sent while the owner is signed in.
		Run(Bas.InvitePlayer(memberLogin, tagColors));
		Assert.Equal(InvitePlayerFinishStatus.OK, Bas.invitePlayerFinishStatus);
		if (accept) {
			// The member signs in to accept the invitation, then the owner signs back in, so
			// callers always start with the owner signed in.
			SignIn(member);
			Run(Bas.TeamInvitationConfirm(tagColors, true));
			Assert.Equal(TeamInvitationsFinishStatus.OK, Bas.teamInvitationsFinishStatus);
			SignIn(owner);
		}
		return (owner, member, memberLogin, tagColors);
	}

	// ---- the jobs ----

	[Fact]
	public void RegisterAndSignInWithTheTicketFillsItemsTeamsAndCoins()
	{
		StartGame();
		string login = NewLogin();
		// The account is registered with 250 coins and items 5 and 17.
		string steam = Register(login, 250, 5, 17);
		string tagColors = CreateTeam(NewTag());
		// Signing out and in again makes the checks below read what the sign-in reply filled in,
		// not what registration left.
		Bas.Logout();
		SignIn(steam);
		Assert.Equal(login, Player.login);
		Assert.Equal(login, StaticVariables.nick);
		Assert.Equal(250, ShopManager.instance.coins);
		// Item 6 was not granted, so this also shows the item flags are not simply all set.
		Assert.True(Player.items[5] && Player.items[17] && !Player.items[6]);
		// The owned-teams list holds the HTML form of the tag's colours.
		Assert.Equal(new[] { StaticVariables.ColorsToHTML(tagColors, true, false, true) }, Player.ArrayToStringArray("teamsOwned", 0, false, string.Empty, true));
	}

	// the screen once the menu shows text
	static string WaitFor(string text, int maxFrames = 600)
	{
		// Frames keep running until the text shows or maxFrames pass. The screen returned is the
		// one read after the match.
		for (int i = 0; i < maxFrames && !GUIRecorder.ScreenText().Contains(text); i++) {
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
		Assert.True(GUIRecorder.ScreenText().Contains(text), "\"" + text + "\" is not on the screen:\n" + GUIRecorder.ScreenText() + "\nthe game's log:\n" + log);
		return GUIRecorder.ScreenText();
	}

	static void Click(string text)
	{
		// The click must find its button; two frames then let its effect reach the screen.
		Assert.True(GUIRecorder.Click(text), text + " is not on the screen:\n" + GUIRecorder.ScreenText());
		Frames(2);
	}

	// the main menu of a signed-in player, past the sign-in's result
	static string SignedInMenu()
	{
		// The "You are logged in as" dialog is dismissed with OK whenever it shows, until the menu
		// offers "User Panel".
		for (int i = 0; i < 600 && !GUIRecorder.ScreenText().Contains("User Panel"); i++) {
			if (GUIRecorder.ScreenText().Contains("You are logged in as"))
				GUIRecorder.Click("OK");
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
		return WaitFor("User Panel");
	}

	[Fact]
	public void ANewSteamUserRegistersAtTheStartAndIsSignedIn()
	{
		string login = NewLogin();
		// A Steam user with no account makes the menu offer registration at the start.
		StartGame(NewSteamUser());
		WaitFor("Register one!");
		Click("Register");
		string screen = WaitFor("Register Your Login");
		// The field numbers are read from the recorded screen, one after each label.
		GUIRecorder.Type(FieldAfter(screen, "Login:"), login);
		GUIRecorder.Type(FieldAfter(screen, "Password:"), "secret1");
		GUIRecorder.Type(FieldAfter(screen, "Confirm Password:"), "secret1");
		// These frames let the fields take the typed text before Register is pressed.
		Frames(2);
		Click("Register");
		WaitFor("is ready!");
		Click("OK");
		// the menu shows the account
		Assert.Contains("label: " + login + "\n[button] User Panel", SignedInMenu());
		Assert.Equal(LoginStatus.Logged, Player.loginStatus);
		// The server keeps the SHA-1 of the password, not the password itself.
		Assert.Equal(StaticVariables.Sha1Sum("secret1"), GameServerFixture.Account(login, "PasswordSha1"));
	}

	[Fact]
	public void ARegisteredSteamUserIsSignedInAtTheStart()
	{
		StartGame();
		string login = NewLogin();
		string steam = Register(login);
		// Restarting with a registered Steam user signs the game in by itself, with no SignIn
		// call.
		StartGame(steam);
		Until(() => Player.loginStatus == LoginStatus.Logged);
		Assert.Equal(login, Player.login);
		Frames(5);
		Assert.Contains(login, GUIRecorder.ScreenText());
	}

	[Fact]
	public void RefreshBringsInvitationsItemsAndANewSessionPassword()
	{
		StartGame();
		var (_, member, _, tagColors) = TeamWithInvitation(false);
		SignIn(member);
		// The session password from the sign-in is kept to compare it with the one a refresh with
		// true brings.
		string before = Player.passwordTmp;
		Run(Bas.GetInformationFromServer(true));
		Assert.Equal(GetInformationFromServerFinishStatus.OK, Bas.getInformationFromServerFinishStatus);
		Assert.NotEqual(before, Player.passwordTmp);
		Assert.Equal(GameServerFixture.Account(Player.login, "PasswordTmp"), Player.passwordTmp);
		// The invitation made by TeamWithInvitation(false) shows in the member's invitation list.
		Assert.Equal(1, Teams("teamInvitations"));
	}

	[Fact]
	public void LogoutReturnsToTheGuest()
	{
		StartGame();
		// The guest nick is read before registering, because logging out must bring it back.
		string guest = StaticVariables.nick;
		Register(NewLogin());
		SignedInMenu();
		Click("User Panel");
		WaitFor("Logout");
		Click("Logout");
		Assert.Equal(LoginStatus.Guest, Player.loginStatus);
		Assert.Equal(string.Empty, Player.login);
		Assert.Equal(guest, StaticVariables.nick);
		// Logging out also clears the login saved in PlayerPrefs.
		Assert.Equal(string.Empty, PlayerPrefs.GetString("BAS_login", string.Empty));
	}

	[Fact]
	public void ChangeNickColorsAndTag()
	{
		StartGame();
		string login = NewLogin();
		Register(login);
		string tagColors = CreateTeam(NewTag());
		// The nick colours are the login with a colour code added, and the tag is the team's
		// coloured tag.
		Run(Bas.UpdateUserPanelInfo("^3" + login, tagColors));
		Assert.Equal(UpdateUserPanelInfoFinishStatus.OK, Bas.updateUserPanelInfoFinishStatus);
		Assert.Equal("^3" + login, Player.nickColors);
		Assert.Equal(tagColors, Player.currentTagColors);
		// another login's letters are refused before anything is sent
		Run(Bas.UpdateUserPanelInfo("^3someoneelse", tagColors));
		// Letters that differ from the login give Error.
		Assert.Equal(UpdateUserPanelInfoFinishStatus.Error, Bas.updateUserPanelInfoFinishStatus);
	}

	[Fact]
	public void ChangeLoginWithTheNickItem()
	{
		StartGame();
		string login = NewLogin();
		// The account is granted the nick item that changing the login needs.
		Register(login, 0, ShopManager.nickID);
		string newLogin = NewLogin();
		Run(Bas.RegisterAccountChangeNick(newLogin));
		Assert.Equal(RegisterAccountFinishStatus.OK, Bas.registerAccountFinishStatus);
		Assert.Equal(newLogin, Player.login);
		// The old login no longer has a row on the server.
		Assert.Null(GameServerFixture.Account(login, "Login"));
		// the item is spent: a second change is refused
		Run(Bas.RegisterAccountChangeNick(NewLogin()));
		// Error here shows the nick item was spent by the first change.
		Assert.Equal(RegisterAccountFinishStatus.Error, Bas.registerAccountFinishStatus);
	}

	[Fact]
	public void ChangePassword()
	{
		StartGame();
		Register(NewLogin());
		// An empty reset code selects the old-password path.
		Run(Bas.ChangePassword(string.Empty, "secret1", "secret2", "secret2"));
		Assert.Equal(PasswordChangeFinishStatus.OK, Bas.passwordChangeFinishStatus);
		Assert.Equal(StaticVariables.Sha1Sum("secret2"), Player.passwordSha1);
		Assert.Equal(Player.passwordSha1, GameServerFixture.Account(Player.login, "PasswordSha1"));
	}

	[Fact]
	public void ResetAForgottenPassword()
	{
		StartGame();
		string login = NewLogin();
		Register(login);
		// Signing out first makes the reset run without a signed-in player.
		Bas.Logout();
		Run(Bas.SendPasswordResetCode(login + "@example.com"));
		Assert.Equal(PasswordResetGenerateCodeFinishStatus.OK, Bas.passwordResetGenerateCodeFinishStatus);
		string code = (string)GameServerFixture.Account(login, "ResetCode"); // the code the stand-in "mails"
		// The reset code replaces the old password, which is left empty.
		Run(Bas.ChangePassword(code, string.Empty, "newpass9", "newpass9"));
		Assert.Equal(PasswordChangeFinishStatus.OK, Bas.passwordChangeFinishStatus);
		Assert.Equal(StaticVariables.Sha1Sum("newpass9"), GameServerFixture.Account(login, "PasswordSha1"));
	}

	[Fact]
	public void CreateATeamAfterTheTagCheck()
	{
		StartGame();
		Register(NewLogin());
		string tag = NewTag();
		string tagColors = CreateTeam(tag);
		// Creating a team puts it both in the owned list and in the list of teams the player
		// belongs to.
		Assert.Equal(1, Teams("teamsOwned"));
		Assert.Equal(1, Teams("teamsBelong"));
		// the tag is taken now
		Run(Bas.CheckTagAvailability(tag));
		// The tag of the existing team now fails the check, and creating with it gives TagInUse.
		Assert.Equal(TagAvaCheckStatus.Checked_NOTOK, Bas.tagAvaCheckStatus);
		Run(Bas.CreateTeam(tag, tagColors, "Again"));
		Assert.Equal(CreateTeamFinishStatus.TagInUse, Bas.createTeamFinishStatus);
	}

	[Fact]
	public void RenameATeam()
	{
		StartGame();
		string steam = Register(NewLogin());
		string tagColors = CreateTeam(NewTag());
		// The new colours are ^5 followed by the HTML form of the current tag colours.
		string newColors = "^5" + StaticVariables.ColorsToHTML(tagColors, true);
		Run(Bas.UpdateTeamInfo(newColors, "Renamed Team"));
		Assert.Equal(UpdateTeamInfoFinishStatus.OK, Bas.updateTeamInfoFinishStatus);
		// The owned team object is updated at once, before any sign-in.
		Assert.Equal(newColors, (Player.teamsOwned[0] as CBASTeam).tagColors);
		// the new name comes with the next sign-in
		Bas.Logout();
		SignIn(steam);
		CBASTeam team = Player.teamsOwned[0] as CBASTeam;
		Assert.Equal(newColors, team.tagColors);
		Assert.Equal("Renamed Team", team.name);
	}

	[Fact]
	public void InviteAPlayer()
	{
		StartGame();
		var (_, _, memberLogin, _) = TeamWithInvitation(false);
		CBASTeam team = Player.teamsOwned[0] as CBASTeam;
		// The player count is two: the owner and the invited login.
		Assert.Equal(2, team.players.length);
		// twice is refused
		Run(Bas.InvitePlayer(memberLogin, team.tagColors));
		Assert.Equal(InvitePlayerFinishStatus.AlreadyInvited, Bas.invitePlayerFinishStatus);
		// The counter value makes a login that was never registered.
		Run(Bas.InvitePlayer("nosuchlogin" + users, team.tagColors));
		Assert.Equal(InvitePlayerFinishStatus.LoginNotExists, Bas.invitePlayerFinishStatus);
	}

	[Fact]
	public void AcceptAnInvitation()
	{
		StartGame();
		var (_, member, _, _) = TeamWithInvitation(true);
		SignIn(member);
		// The accepted member belongs to one team and owns none.
		Assert.Equal(1, Teams("teamsBelong"));
		Assert.Equal(0, Teams("teamsOwned"));
	}

	[Fact]
	public void RejectAnInvitation()
	{
		StartGame();
		var (_, member, _, tagColors) = TeamWithInvitation(false);
		SignIn(member);
		// A refresh without a new session password brings the invitation list.
		Run(Bas.GetInformationFromServer(false));
		Assert.Equal(1, Teams("teamInvitations"));
		Run(Bas.TeamInvitationConfirm(tagColors, false));
		Assert.Equal(TeamInvitationsFinishStatus.OK, Bas.teamInvitationsFinishStatus);
		// After rejecting, a second refresh shows no invitation and no membership.
		Run(Bas.GetInformationFromServer(false));
		Assert.Equal(0, Teams("teamInvitations"));
		Assert.Equal(0, Teams("teamsBelong"));
	}

	[Fact]
	public void RemoveAPlayer()
	{
		StartGame();
		var (owner, member, memberLogin, tagColors) = TeamWithInvitation(true);
		// The owner is signed in, as TeamWithInvitation leaves it, when removing the member.
		Run(Bas.RemovePlayer(memberLogin, tagColors));
		Assert.Equal(RemovePlayerFinishStatus.OK, Bas.removePlayerFinishStatus);
		Assert.Equal(1, (Player.teamsOwned[0] as CBASTeam).players.length);
		// The member's next sign-in reads the server's lists, confirming the removal there.
		SignIn(member);
		Assert.Equal(0, Teams("teamsBelong"));
	}

	[Fact]
	public void LeaveATeam()
	{
		StartGame();
		var (_, member, _, tagColors) = TeamWithInvitation(true);
		SignIn(member);
		Run(Bas.LeaveTheTeam(tagColors));
		Assert.Equal(UpdateUserPanelLeaveTheTeamFinishStatus.OK, Bas.updateUserPanelLeaveTheTeamFinishStatus);
		Assert.Equal(0, Teams("teamsBelong"));
		// Signing in again shows the server also dropped the membership, not only the local list.
		SignIn(member);
		Assert.Equal(0, Teams("teamsBelong"));
	}

	[Fact]
	public void DeleteATeam()
	{
		StartGame();
		var (_, member, _, tagColors) = TeamWithInvitation(true);
		// The owner deletes the team; the member's next sign-in shows it gone for the member too.
		Run(Bas.DeleteTeam(tagColors));
		Assert.Equal(DeleteTeamFinishStatus.OK, Bas.deleteTeamFinishStatus);
		Assert.Equal(0, Teams("teamsOwned"));
		SignIn(member);
		Assert.Equal(0, Teams("teamsBelong"));
	}

	[Fact]
	public void UpgradeATeamWithAnOwnedItem()
	{
		StartGame();
		// Item 20 is granted so it can be spent on the upgrade below.
		Register(NewLogin(), 0, 20);
		CreateTeam(NewTag());
		CBASTeam team = Player.teamsOwned[0] as CBASTeam;
		Run(Bas.TeamUpgrade(team.tagColors, 20, team));
		Assert.Equal(TeamUpgradeFinishStatus.OK, Bas.teamUpgradeFinishStatus);
		// The upgrade spends the owned item and records its id on the team.
		Assert.False(Player.items[20]);
		Assert.Equal(20, (team.teamUpgrades[0] as CBASTeamUpgrade).upgradeID);
	}

	// ---- the host's check of a joining player (o=5) ----

	// the game in this process runs for a while, in real time
	static void Wait(double seconds) => GameHost.Program.Run(new StringReader("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n"), TextWriter.Null, false);

	/// <summary>
	/// This polls in steps of 0.1 s of real game time and returns the final check so that the
	/// caller asserts.
	/// </summary>
	static bool WaitUntil(Func<bool> done, double seconds)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < seconds)
			Wait(0.1);
		return done();
	}

	// a second game process (the host program) driven on its stdin, signed in with Steam as a user
	sealed class SecondGame : IDisposable
	{
		readonly System.Diagnostics.Process process;
		readonly StringBuilder output = new StringBuilder();

		public SecondGame(string steamUser)
		{
			// With tests built to X/tests/bin/<config>/<framework>, going up four levels reaches
			// X, so the host is X/host/bin/<config>/<framework>/Host.dll.
			DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			string dll = Path.GetFullPath(Path.Combine(bin.FullName, "../../../../host/bin", bin.Parent.Name, bin.Name, "Host.dll"));
			var start = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + dll + "\"") {
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
				WorkingDirectory = Path.GetDirectoryName(dll)
			};
			// The second game gets its own prefs, the given Steam user, and GAME_SERVER, so it
			// talks to the same fixture as this game.
			start.Environment["PLAYERPREFS_FILE"] = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
			start.Environment["STEAM_USER"] = steamUser;
			start.Environment["GAME_SERVER"] = GameServerFixture.Address;
			process = System.Diagnostics.Process.Start(start);
			// Output events arrive on another thread, hence the lock. Stderr is read and dropped
			// so its pipe is drained.
			process.OutputDataReceived += (o, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
			process.ErrorDataReceived += (o, e) => { };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		public void Send(string commands)
		{
			process.StandardInput.Write(commands);
			// Flushing sends the commands now rather than when the buffer fills.
			process.StandardInput.Flush();
		}

		// both games run until the second one's screen shows text
		public bool WaitFor(string text, double seconds)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (clock.Elapsed.TotalSeconds < seconds) {
				// Each round the second game runs 0.1 s and prints its screen while this game also
				// runs 0.1 s, so a host and a joining game both advance.
				Send("wait 0.1\nscreen\n");
				Wait(0.1);
				lock (output)
					if (output.ToString().Contains(text)) {
						// The output is cleared on a match so a later WaitFor sees only new
						// screens.
						output.Clear();
						return true;
					}
			}
			return false;
		}

		// what the second game shows now
		public string Screen()
		{
			// The output is cleared first so the result holds only the screen printed for this
			// request, given 0.5 s to arrive.
			lock (output) output.Clear();
			Send("screen\n");
			Wait(0.5);
			lock (output) return output.ToString();
		}

		public void Dispose()
		{
			try {
				Send("quit\n");
				// The process gets 3 s to quit before its whole process tree is killed. Errors
				// while stopping are ignored so that process.Dispose still runs.
				if (!process.WaitForExit(3000))
					process.Kill(true);
			}
			catch (Exception) {
			}
			process.Dispose();
		}
	}

	// from the main menu: PLAY ONLINE, Create Room, Create
	static void HostARoom()
	{
		Click("PLAY ONLINE");
		Frames(10);
		Click("Create Room");
		Frames(5);
		Click("Create");
		// This waits up to 20 s until this game is the server and has its local player.
		Assert.True(WaitUntil(() => GameManager.instance != null && GameManager.instance.localPlayer != null && Network.isServer, 20), "hosting\n" + log);
		Wait(0.5);
	}

	[Fact]
	public void TheHostChecksAJoiningPlayersAccount()
	{
		StartGame();
		string login = NewLogin();
		string steam = Register(login);
		// a guest hosts a room
		StartGame(NewSteamUser());
		Click(WaitFor("Play as Guest").Contains("Play as Guest") ? "Play as Guest" : "OK");
		HostARoom();
		// the second game signs in with Steam at its start, then joins: the host asks the account script
		using (SecondGame guest = new SecondGame(steam)) {
			Assert.True(guest.WaitFor("logged in as", 30), "the joined game's sign-in");
			// a signed-in player is no beginner: the host's room is listed for everyone
			string room = StaticVariables.ColorsToHTML(StaticVariables.nick, true);
			// The second game dismisses its sign-in dialog, opens the online list and picks the
			// list for everyone.
			guest.Send("click OK\nwait 0.5\nclick PLAY ONLINE\nwait 0.5\nclick For Everyone\n");
			Assert.True(guest.WaitFor(room, 30), "the room on the list");
			guest.Send("click " + room + "\n");
			// Join is pressable once the room is picked
			for (int i = 0; i < 10 && GameManager.instance.CountPlayers(Team.None) < 2; i++) {
				guest.Send("wait 0.3\nclick Join\n");
				WaitUntil(() => GameManager.instance.CountPlayers(Team.None) >= 2, 3);
			}
			Assert.True(GameManager.instance.CountPlayers(Team.None) >= 2, "joined\n" + guest.Screen() + log);
			// This finds the first existing player whose account the host has checked as signed
			// in.
			Func<CPlayer> joined = () => Array.Find(GameManager.instance.players, p => p != null && p.exist && p.basPlayer.loginStatus == LoginStatus.Logged);
			Assert.True(WaitUntil(() => joined() != null, 30), "the joined player is not checked as logged\n" + log);
			Assert.Equal(login, joined().basPlayer.nickColors);
			Assert.Equal(Rank.User, joined().basPlayer.rank);
			// The host stores the SHA-1 of the login wrapped on both sides in Bas.sw.
			Assert.Equal(StaticVariables.Sha1Sum(Bas.sw + login + Bas.sw), joined().basPlayer.loginSha1);
		}
	}

	// ---- the admin console ----

	static string adminSteam;

	// the stand-in's admin account (its login is given at the server's start), the game signed in as it
	static void StartAsAdmin()
	{
		// The admin account is registered once per run and reused by later admin tests through the
		// static adminSteam.
		if (adminSteam == null) {
			adminSteam = NewSteamUser();
			StartGame(adminSteam);
			Run(Bas.RegisterAccountSteam(Ticket(adminSteam), GameServerFixture.AdminLogin, StaticVariables.Sha1Sum("secret1")));
			Assert.Equal(RegisterAccountSteamFinishStatus.OK, Bas.registerAccountSteamFinishStatus);
		}
		// Restarting with the admin's Steam user signs it in at the start; SignIn runs only if
		// that did not happen.
		StartGame(adminSteam);
		if (Player.loginStatus != LoginStatus.Logged)
			SignIn(adminSteam);
		Assert.Equal(Rank.Admin, Player.rank);
	}

	// clicks a console button and waits until the admin request it starts has ended
	static string Press(string button)
	{
		Assert.True(GUIRecorder.Click(button), button + " is not on the screen:\n" + GUIRecorder.ScreenText());
		// a request that ends well starts a new search of the player a frame later
		for (int i = 0; i < 2; i++) {
			// Each round runs 3 frames and then waits until no admin search is running.
			Frames(3);
			Until(() => Bas.adminSearchFinishStatus != AdminSearchFinishStatus.Searching);
		}
		return ScreenText();
	}

	// the menu's "Console" button (shown to an admin signed in)
	static string OpenConsole()
	{
		// The menu is opened only when the console is not already on the screen.
		if (!GUIRecorder.ScreenText().Contains("Admin Console")) {
			SignedInMenu();
			Click("Console");
		}
		string screen = ScreenText();
		Assert.Contains("Admin Console", screen);
		return screen;
	}

	// the number of the first text field drawn after the label
	static int FieldAfter(string screen, string label)
	{
		// This takes the text from the label's first occurrence and reads the number in the first
		// "field N:" or "password N:" after it; "Login: ... field 3:" gives 3. A missing label
		// makes IndexOf return -1 and Substring throw.
		string rest = screen.Substring(screen.IndexOf(label));
		var m = System.Text.RegularExpressions.Regex.Match(rest, @"(?:field|password) (\d+):");
		Assert.True(m.Success, screen);
		return int.Parse(m.Groups[1].Value);
	}

	static string SearchPlayer(string login)
	{
		// The login is typed into the field after "Find Player", then given two frames before
		// Search is pressed.
		GUIRecorder.Type(FieldAfter(OpenConsole(), "Find Player"), login);
		Frames(2);
		return Press("Search");
	}

	[Fact]
	public void AdminSearchesAPlayer()
	{
		StartGame();
		string login = NewLogin();
		Register(login);
		StartAsAdmin();
		Assert.Contains("| " + login, SearchPlayer(login));
	}

	[Fact]
	public void AdminSearchesATeam()
	{
		StartGame();
		Register(NewLogin());
		string tag = NewTag();
		CreateTeam(tag);
		StartAsAdmin();
		GUIRecorder.Type(FieldAfter(OpenConsole(), "Find Team"), tag);
		Frames(2);
		// the second Search button is the team's: started as it starts it
		Run(AdminManager.instance.TeamSearch(GlobalManager.instance.steamTicketString, AdminManager.instance.findTeamStr, true));
		Assert.Contains("Team " + tag.ToUpper(), ScreenText());
	}

	// the ban form of the player's tab, set to BAN or MUTE
	static void BanForm(string kind)
	{
		// The form is opened, and if it does not show the wanted kind, Change is pressed to switch
		// it.
		if (!Press("Ban/Mute").Contains("Ban or Mute: " + kind))
			Press("Change");
	}

	[Fact]
	public void AdminMutesBansAndUnbansAndSeesTheBanList()
	{
		StartGame();
		string login = NewLogin();
		string steam = Register(login);
		StartAsAdmin();
		SearchPlayer(login);
		BanForm("MUTE");
		// A mute for insults is chosen with the "3" period button.
		Press("[ ] Insults");
		Press("3");
		Press("MUTE NOW!");
		Assert.Equal("MUTED", GameServerFixture.Account(login, "Status"));
		// Searching again shows the reason the player sees.
		Assert.Contains("Description (visible to player): Insults.", SearchPlayer(login));
		Assert.Contains(login, Press("Ban/Mute List"));
		SearchPlayer(login);
		Press("Unban/Unmute");
		Press("UNBAN/UNMUTE NOW!");
		Assert.Equal("ACTIVE", GameServerFixture.Account(login, "Status"));
		SearchPlayer(login);
		BanForm("BAN");
		Press("[ ] Cheating");
		// The "7" period gives a ban whose end, checked below, lies 7 days past the server time.
		Press("7");
		Press("BAN NOW!");
		Assert.Equal("BANNED", GameServerFixture.Account(login, "Status"));
		// the banned player can't sign in, and reads the reason and the end of the ban
		Run(Bas.LoginSteam(Ticket(steam)));
		Assert.Equal(LoginFinishStatus.LoginBanned, Bas.loginFinishStatus);
		Assert.Equal("Cheating.", Bas.basPlayer.banDescription);
		// The range is 604800 s give or take 60 s.
		Assert.InRange(Bas.basPlayer.banEndDateTime - Bas.serverTime, 7 * 86400 - 60, 7 * 86400 + 60);
	}

	[Fact]
	public void AdminOpensTheConsoleInAMatch()
	{
		// StartAsAdmin calls StartGame itself, so no separate start is needed.
		StartAsAdmin();
		SignedInMenu();
		HostARoom();
		// the match's menu (Escape) has the Console button
		GameHost.Program.Run(new StringReader("key Escape\nframes 5\n"), TextWriter.Null, false);
		WaitFor("Console");
		Click("Console");
		Assert.Contains("Admin Console", ScreenText());
	}

	[Fact]
	public void NonAdminNeverSeesTheConsole()
	{
		StartGame();
		Register(NewLogin());
		Assert.DoesNotContain("[button] Console", SignedInMenu());
		// Opening the console directly as a non-admin still shows nothing.
		AdminManager.instance.OpenConsole();
		Assert.DoesNotContain("Admin Console", ScreenText());
	}

	// ---- the rules ----

	[Fact]
	public void ASignInReplyWithAWrongHashLeavesAGuest()
	{
		StartGame();
		// The account starts with 100 coins, which appear on the ninth line of the sign-in reply.
		string steam = Register(NewLogin(), 100);
		Bas.Logout();
		// the stand-in's own reply with the coins changed, served from a second address
		string reply;
		using (HttpClient http = new HttpClient()) {
			var form = new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("ticket", Ticket(steam)) });
			// The real reply is fetched for operation 31 with the same ticket the game would send.
			reply = http.PostAsync(Bas.basSystemPath + "?o=31", form).Result.Content.ReadAsStringAsync().Result;
		}
		string[] lines = reply.Split('\n');
		Assert.Equal("100", lines[8]);
		// Only the coins are changed, so the reply no longer matches its hash; the game must
		// refuse it and leave the player a guest with no items or password.
		lines[8] = "99999";
		string path = Bas.basSystemPath;
		try {
			using (ReplyServer fake = new ReplyServer(string.Join("\n", lines))) {
				// The game's server path is pointed at the fixed reply, and the finally block
				// restores it so later tests reach the real fixture.
				Bas.basSystemPath = fake.Url;
				Run(Bas.LoginSteam(Ticket(steam)));
			}
		}
		finally {
			Bas.basSystemPath = path;
		}
		Assert.Equal(LoginFinishStatus.Error, Bas.loginFinishStatus);
		Assert.Equal(LoginStatus.Guest, Player.loginStatus);
		Assert.Equal(string.Empty, Player.passwordSha1);
		Assert.DoesNotContain(true, Player.items);
	}

	// one HTTP reply, always the same
	sealed class ReplyServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string Url;

		public ReplyServer(string body)
		{
			// Binding port 0 lets the system pick a free port, which HttpListener then takes once
			// the probe stops.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Url = "http://127.0.0.1:" + port + "/bas/bas.php";
			// A background thread answers every request with the same body after reading the
			// request in full. Closing the listener makes GetContext throw, and the catch ends the
			// thread.
			new Thread(() => {
				try {
					while (true) {
						HttpListenerContext c = listener.GetContext();
						c.Request.InputStream.CopyTo(Stream.Null);
						byte[] data = Encoding.UTF8.GetBytes(body);
						c.Response.OutputStream.Write(data, 0, data.Length);
						c.Response.Close();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public void Dispose() => listener.Close();
	}

	[Fact]
	public void TheLocalChecksBeforeAnythingIsSent()
	{
		StartGame();
		// These checks run in the game alone; no request is made.
		Assert.Equal(RegisterAccountErrorCode.Ok, Bas.CheckRegistrationDataSteam("player_1"));
		Assert.Equal(RegisterAccountErrorCode.LoginTooShort, Bas.CheckRegistrationDataSteam("ab"));
		Assert.Equal(RegisterAccountErrorCode.LoginWrong, Bas.CheckRegistrationDataSteam("two words"));
		// A login one character over the maximum length is refused as wrong.
		Assert.Equal(RegisterAccountErrorCode.LoginWrong, Bas.CheckRegistrationDataSteam(new string('a', Bas.maxLoginLength + 1)));
		Assert.Equal(PasswordChangeErrorCode.None, Bas.CheckPasswordChangeData("secret1", "secret2", "secret2"));
		// The error codes are flags, so two faults are reported together.
		Assert.Equal(PasswordChangeErrorCode.NewPasswordsDontMatch | PasswordChangeErrorCode.OldPasswordTooShort,
			Bas.CheckPasswordChangeData("abc", "secret2", "secret3"));
		Assert.Equal(PasswordChangeErrorCode.NewPasswordWrong, Bas.CheckPasswordChangeData("secret1", "new pass", "new pass"));
		Assert.Equal(PasswordChangeErrorCode.ResetCodeWrongLength, Bas.CheckPasswordResetChangeData("abc", "secret2", "secret2"));
		Assert.Equal(PasswordResetErrorCode.None, Bas.CheckPasswordResetData("someone@example.com"));
		Assert.Equal(PasswordResetErrorCode.EMailWrong, Bas.CheckPasswordResetData("someone.example.com"));
		Assert.Equal(CreateTeamErrorCode.None, Bas.CheckTeamCreationData("abc", "^1ab^2c", "The Team"));
		Assert.Equal(CreateTeamErrorCode.TagsDontMatch, Bas.CheckTeamCreationData("abc", "^1abd", "The Team"));
		Assert.Equal(CreateTeamErrorCode.NameWrong, Bas.CheckTeamCreationData("abc", "abc", "The_Team!"));
		// the change of login needs the nick item
		Assert.Equal(RegisterAccountErrorCode.OtherError, Bas.CheckChangeNickData("player_1"));
	}

	[Fact]
	public void AWrongOldPasswordIsRefused()
	{
		StartGame();
		Register(NewLogin());
		string sha1 = Player.passwordSha1;
		Run(Bas.ChangePassword(string.Empty, "wrongpass", "secret2", "secret2"));
		Assert.Equal(PasswordChangeFinishStatus.OldPasswordWrong, Bas.passwordChangeFinishStatus);
		// A refused change leaves the stored SHA-1 unchanged.
		Assert.Equal(sha1, Player.passwordSha1);
	}

	[Fact]
	public void ATakenLoginIsRefused()
	{
		StartGame();
		string login = NewLogin();
		Register(login);
		// The same login in upper case, registered with a new Steam user, is refused as taken.
		Run(Bas.RegisterAccountSteam(Ticket(NewSteamUser()), login.ToUpper(), StaticVariables.Sha1Sum("secret1")));
		Assert.Equal(RegisterAccountSteamFinishStatus.LoginInUse, Bas.registerAccountSteamFinishStatus);
	}
}
