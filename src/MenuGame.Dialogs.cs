/*
 * Draws the in-match menu's modal dialogs with Unity's immediate-mode GUI. Each method draws one
 * frame of its dialog over a darkened screen and closes it by clearing its own flag. A change goes
 * to the server as an RPC through NetworkManager.networkView1 on a network client, and straight
 * into GameManager otherwise. InitAutoJoin, InitSendRateOptions and InitVoteMenu set the working
 * fields their dialogs edit, so those values change only when OK is pressed. VoteMenu hands the
 * kick vote to MutePlayersList and the stadium vote to the stadium window.
 */
using UnityEngine;

public partial class MenuGame : MonoBehaviour
{
	// the kind of vote being chosen in VoteMenu (None: the list of kinds)
	VoteType voteMenuType = VoteType.None;

	/// <summary>
	/// What can be done to the player at playerOptionsIndex: mute for anyone, kick, ban and admin
	/// rights for admins. The host applies them itself, a client asks the server.
	/// </summary>
	public virtual void PlayerOptions()
	{
		// An index out of range, or a slot whose player no longer exists, closes the dialog before
		// anything reads that player.
		if (playerOptionsIndex < 0 || playerOptionsIndex >= GameManager.instance.players.Length || !GameManager.instance.players[playerOptionsIndex].exist)
		{
			playerOptions = false;
			return;
		}
		CPlayer player = GameManager.instance.players[playerOptionsIndex];
		bool isSelf = playerOptionsIndex == GameManager.instance.localPlayerIndex;
		// Kick, ban and admin rights show only to a local admin, never for oneself and never while
		// a replay plays.
		bool canManage = !isSelf && !ReplayManager.instance.isPlaying && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.isAdmin;

		// The darkening box reaches 20 pixels past every screen edge, so no border of the screen
		// is left uncovered.
		GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
		// The frame is 10 pixels wider than the layout area on each side: the area starts at -190
		// and is 380 wide, the box starts at -200 and is 400 wide.
		GUI.Box(new Rect(Screen.width * 0.5f - 190 - 10, Screen.height * 0.5f - 110 - 10, 400, 240), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 190, Screen.height * 0.5f - 110, 380, 220));
		GUILayout.Label(StaticVariables.ColorsToHTML(player.nick, false), "LabelTitle");
		GUILayout.Space(10);

		if (canManage)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Kick", GUILayout.Height(30)))
			{
				// The dialog closes before the request because the kicked player's slot is about
				// to be emptied.
				playerOptions = false;
				// A network client only asks the server; the host or an offline game applies the
				// change itself.
				if (Network.isClient)
					NetworkManager.instance.networkView1.RPC("RequestKickAt", RPCMode.Server, playerOptionsIndex);
				else
					GameManager.instance.KickAt(playerOptionsIndex);
			}
			if (GUILayout.Button("Ban", GUILayout.Height(30)))
			{
				playerOptions = false;
				if (Network.isClient)
					NetworkManager.instance.networkView1.RPC("RequestBanAt", RPCMode.Server, playerOptionsIndex);
				else
					GameManager.instance.BanAt(playerOptionsIndex);
			}
			// The label and the sent value both come from the current isAdmin, so the button
			// always asks for the opposite state; this button leaves the dialog open.
			if (GUILayout.Button(player.isAdmin ? "Take Admin" : "Give Admin", GUILayout.Height(30)))
			{
				if (Network.isClient)
					NetworkManager.instance.networkView1.RPC("RequestChangeAdminRightsAt", RPCMode.Server, playerOptionsIndex, !player.isAdmin);
				else
					GameManager.instance.ChangeAdminRightsAt(playerOptionsIndex, !player.isAdmin);
			}
			GUILayout.EndHorizontal();
			GUILayout.Space(10);
		}

		if (!isSelf)
		{
			// Only 0 and 2 are toggled here, as in the mute list; 1 is a team mute.
			GUILayout.BeginHorizontal();
			// Only 0 reads as OK; any other value, the team mute 1 included, reads as MUTED.
			GUILayout.Label("Chat: " + (GameManager.instance.muteList[playerOptionsIndex] == 0 ? StaticVariables.ColorsToHTML("^2OK", false) : StaticVariables.ColorsToHTML("^1MUTED", false)));
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(GameManager.instance.muteList[playerOptionsIndex] == 0 ? "Mute" : "Unmute", GUILayout.Width(100), GUILayout.Height(30)))
				GameManager.instance.muteList[playerOptionsIndex] = GameManager.instance.muteList[playerOptionsIndex] == 0 ? 2 : 0;
			GUILayout.EndHorizontal();
		}

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Close", "ButtonBlue", GUILayout.Width(160), GUILayout.Height(30)))
			playerOptions = false;
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// The controls picture, and where the chat commands are listed.
	/// </summary>
	public virtual void HelpWindow()
	{
		GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
		GUI.Box(new Rect(Screen.width * 0.5f - 300 - 10, Screen.height * 0.5f - 250 - 10, 620, 520), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 300, Screen.height * 0.5f - 250, 600, 500));
		GUILayout.Label("Help", "LabelTitle");
		GUILayout.Space(10);
		// The controls picture is drawn only when GameManager has one assigned.
		if (GameManager.instance.helpControl)
			GUILayout.Label(GameManager.instance.helpControl, GUILayout.Height(360));
		GUILayout.Label("Type /help in chat for the chat commands.");
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", GUILayout.Width(160), GUILayout.Height(30)))
			help = false;
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Mutes whole teams (muteRed, muteBlue, muteSpec, muteAll: their lines are dropped in
	/// AddToChat) or single players (muteList, through MutePlayersList).
	/// </summary>
	public virtual void ChangeMute()
	{
		GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
		GUI.Box(new Rect(Screen.width * 0.5f - 250 - 10, Screen.height * 0.5f - 220 - 10, 520, 460), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 250, Screen.height * 0.5f - 220, 500, 440));
		GUILayout.Label("Mute", "LabelTitle");
		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		// The toggles write into GameManager on every frame, so they take effect at once; OK only
		// closes the dialog.
		GameManager.instance.muteRed = GUILayout.Toggle(GameManager.instance.muteRed, "Red");
		GameManager.instance.muteBlue = GUILayout.Toggle(GameManager.instance.muteBlue, "Blue");
		GameManager.instance.muteSpec = GUILayout.Toggle(GameManager.instance.muteSpec, "Spectators");
		GameManager.instance.muteAll = GUILayout.Toggle(GameManager.instance.muteAll, "All");
		GUILayout.EndHorizontal();
		GUILayout.Space(10);

		// muteScroll lives outside this method, so the scroll position holds from one frame to the
		// next.
		muteScroll = GUILayout.BeginScrollView(muteScroll, GUILayout.Height(300));
		MutePlayersList(Team.Red, false);
		MutePlayersList(Team.Blue, false);
		MutePlayersList(Team.Spec, false);
		GUILayout.EndScrollView();

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", GUILayout.Width(160), GUILayout.Height(30)))
		{
			changeMute = false;
			// OK also closes GameManager's quick mute list, which shares this dialog.
			GameManager.instance.quickMuteListOpen = false;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	public virtual void InitAutoJoin()
	{
		// The dialog edits this copy; GameManager keeps the old count until OK.
		autoJoinCount = GameManager.instance.autoJoinCount;
	}

	/// <summary>
	/// How many players the server moves from the spectators into each team by itself (0: off).
	/// Only an admin sets it.
	/// </summary>
	public virtual void AutoJoin()
	{
		bool isAdmin = GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.isAdmin;

		GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
		GUI.Box(new Rect(Screen.width * 0.5f - 190 - 10, Screen.height * 0.5f - 70 - 10, 400, 160), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 190, Screen.height * 0.5f - 70, 380, 140));
		GUILayout.Label("Auto Join", "LabelTitle");
		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		// A count of 0 means auto join is off.
		GUILayout.Label("Players in each team: " + (autoJoinCount > 0 ? autoJoinCount.ToString() : "Off"));
		GUILayout.FlexibleSpace();
		if (isAdmin)
		{
			// The button is drawn and checked first, so the bound check only blocks the step: the
			// count stays within 0 and half of maxPlayersMax. A maxPlayersMax of 20 allows at most
			// 10.
			if (GUILayout.Button("<", GUILayout.Width(30)) && autoJoinCount > 0)
				autoJoinCount--;
			if (GUILayout.Button(">", GUILayout.Width(30)) && autoJoinCount < StaticVariables.maxPlayersMax / 2)
				autoJoinCount++;
		}
		GUILayout.EndHorizontal();

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		// Cancel drops the edited count; InitAutoJoin reloads GameManager's value the next time.
		if (GUILayout.Button("Cancel", "ButtonBlue", GUILayout.Height(30)))
			autoJoin = false;
		// isAdmin is tested before the button call, so a non-admin never sees an OK button, only
		// Cancel.
		if (isAdmin && GUILayout.Button("OK", GUILayout.Height(30)))
		{
			autoJoin = false;
			if (Network.isClient)
				NetworkManager.instance.networkView1.RPC("RequestSetAutoJoinCount", RPCMode.Server, autoJoinCount);
			else
				GameManager.instance.autoJoinCount = autoJoinCount;
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	public virtual void ShowTopRanks()
	{
		GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
		GUI.Box(new Rect(Screen.width * 0.5f - 200 - 10, Screen.height * 0.5f - 280 - 10, 420, 580), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 280, 400, 560));
		GUILayout.Label("Top 100", "LabelTitle");
		GUILayout.Space(10);
		GlobalManager.instance.ShowTopRanks(Vector2.zero);
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", GUILayout.Width(160), GUILayout.Height(30)))
			showTopRanks = false;
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	public virtual void InitSendRateOptions()
	{
		// A stored count of 0 or less means none was chosen yet, so the engine's current
		// Network.sendRate is used.
		sendRateCount = GameManager.instance.sendRateCount > 0 ? GameManager.instance.sendRateCount : (int)Network.sendRate;
	}

	/// <summary>
	/// How many state updates a second this game sends (Network.sendRate), 10 to 100.
	/// </summary>
	public virtual void SendRateOptions()
	{
		GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
		GUI.Box(new Rect(Screen.width * 0.5f - 190 - 10, Screen.height * 0.5f - 70 - 10, 400, 160), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 190, Screen.height * 0.5f - 70, 380, 140));
		GUILayout.Label("Send Rate", "LabelTitle");
		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		GUILayout.Label("Updates a second: " + sendRateCount);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("<", GUILayout.Width(30)))
			sendRateCount = Mathf.Max(10, sendRateCount - 5);
		if (GUILayout.Button(">", GUILayout.Width(30)))
			sendRateCount = Mathf.Min(100, sendRateCount + 5);
		GUILayout.EndHorizontal();

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Cancel", "ButtonBlue", GUILayout.Height(30)))
			sendRateOptions = false;
		if (GUILayout.Button("OK", GUILayout.Height(30)))
		{
			sendRateOptions = false;
			// Both the stored count and Network.sendRate change at once. No RPC is sent, so the
			// setting is local to this game.
			GameManager.instance.sendRateCount = sendRateCount;
			Network.sendRate = sendRateCount;
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	public virtual void InitVoteMenu()
	{
		// Every opening starts on the list of vote kinds with the kick list scrolled to the top.
		voteMenuType = VoteType.None;
		voteKickScroll = Vector2.zero;
	}

	/// <summary>
	/// Chooses what to vote on (a player to kick, a stadium, a mode, stopping the game, team
	/// ranking on or off) and starts the vote with StartVoteHelper; the server checks the rules.
	/// </summary>
	public virtual void VoteMenu()
	{
		// The local player's index is passed to StartVoteHelper as the voter.
		int me = GameManager.instance.localPlayerIndex;

		GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
		GUI.Box(new Rect(Screen.width * 0.5f - 250 - 10, Screen.height * 0.5f - 200 - 10, 520, 420), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 250, Screen.height * 0.5f - 200, 500, 400));
		GUILayout.Label("Vote", "LabelTitle");
		GUILayout.Space(10);

		if (voteMenuType == VoteType.None)
		{
			// Beginner rooms get no kick vote.
			if (!StaticVariables.roomIsBeginner && GUILayout.Button("Kick a player", GUILayout.Height(30)))
				voteMenuType = VoteType.Kick;
			// Stadium and mode votes are offered only during warmup, and only when the server
			// allows stadium votes.
			if (GameManager.instance.voteStadiumEnabled && GameManager.instance.gameStatus == GameStatus.Warmup)
			{
				if (!GameManager.instance.isTeamRanking && GUILayout.Button("Change stadium", GUILayout.Height(30)))
				{
					// The stadium is picked in the stadium window, whose Vote button starts it.
					voteMenu = false;
					changeStadium = true;
					// The stadium window starts on the current stadium and time of day, with its
					// filter set to that stadium's filter.
					pickedStadiumMenu = pickedStadium;
					pickedDayTimeMenu = pickedDayTime;
					stadiumFilterNumber = GlobalManager.instance.StadiumIndexToFilter(pickedStadiumMenu);
				}
				if (GUILayout.Button("Change mode", GUILayout.Height(30)))
					voteMenuType = VoteType.Mode;
			}
			// Stopping is offered only while a game is playing and team ranking is off.
			if (GameManager.instance.gameStatus == GameStatus.Play && !GameManager.instance.isTeamRanking && GUILayout.Button("Stop the game", GUILayout.Height(30)))
			{
				voteMenu = false;
				GameManager.instance.StartVoteHelper(me, VoteType.Stop, 0);
			}
			if (GameManager.instance.gameStatus == GameStatus.Warmup && GUILayout.Button(GameManager.instance.isTeamRanking ? "Team ranking off" : "Team ranking on", GUILayout.Height(30)))
			{
				voteMenu = false;
				// The vote value asks for the opposite of the current state: 1 turns team ranking
				// on, 0 turns it off.
				GameManager.instance.StartVoteHelper(me, VoteType.TeamRanking, GameManager.instance.isTeamRanking ? 0 : 1);
			}
		}
		else if (voteMenuType == VoteType.Kick)
		{
			// MutePlayersList draws a Kick button for each non-admin, which starts the vote.
			voteKickScroll = GUILayout.BeginScrollView(voteKickScroll, GUILayout.Height(270));
			MutePlayersList(Team.Red, true);
			MutePlayersList(Team.Blue, true);
			MutePlayersList(Team.Spec, true);
			GUILayout.EndScrollView();
		}
		else if (voteMenuType == VoteType.Mode)
		{
			// Modes 1 to 11 except 6, as StartVote accepts them (2 to 5 under team ranking).
			GUILayout.BeginHorizontal();
			for (int mode = 1; mode <= 11; mode++)
			{
				// Under team ranking this leaves four buttons, modes 2 to 5; otherwise ten buttons
				// share the one row.
				if (mode == 6 || (GameManager.instance.isTeamRanking && (mode < 2 || mode > 5)))
					continue;
				if (GUILayout.Button(GameManager.instance.TeamMaxToModeName(mode), GUILayout.Height(30)))
				{
					voteMenu = false;
					GameManager.instance.StartVoteHelper(me, VoteType.Mode, mode);
				}
			}
			GUILayout.EndHorizontal();
		}

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		// Back shows only on a sub-page and returns to the list without closing the dialog.
		if (voteMenuType != VoteType.None && GUILayout.Button("Back", GUILayout.Width(120), GUILayout.Height(30)))
			voteMenuType = VoteType.None;
		// Cancel closes the dialog from any page; the page stays set until InitVoteMenu runs
		// again.
		if (GUILayout.Button("Cancel", "ButtonBlue", GUILayout.Width(120), GUILayout.Height(30)))
			voteMenu = false;
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
