/*
 * Drives the game through Room's scripted commands to record, save, reopen and play a replay, to
 * run the tips' demo replay and the after-goal replay, and to refuse files that are not replays.
 * The later facts skip the menu: Replay and Func build replay bytes in the same layout the header
 * assertions read, and LoadReplay is started on them directly. Most playback tests reset isPlaying
 * in finally so the shared ReplayManager singleton does not carry state into the next test.
 * FieldWith finds the text-field numbers that the "type" command needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// Record part of a match, save it, open it from the menu and play it (pause, seek,
// speed), the demo replay, the after-goal replay, a file that is no replay; and the rules of the
// replay file.
public class ReplayTests
{
	/// <summary>
	/// The random GUID prefix keeps repeated or parallel runs from sharing a file; name is appended
	/// as the suffix, usually the extension.
	/// </summary>
	static string TempFile(string name) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);

	// records a few seconds of a hosted room with the menu's Rec button and saves them to path
	static void RecordAndSave(string path)
	{
		Room.Host();
		// Rec toggles recording; 1.5 seconds between the clicks give enough frames for the
		// caller's check of more than 10.
		Room.Run("click Rec\nwait 1.5\nclick Rec\nframes 3\n");
		Assert.Contains("Do you want to save the replay?", Room.Screen());
		Room.Run("click Save\nframes 3\n");
		Assert.Contains("Save Replay", Room.Screen());
		// FieldWith picks the field whose text already holds a ".b3r" name, which is the save
		// dialog's file-name field.
		Room.Run("type " + FieldWith(Room.Screen(), ".b3r") + " " + path + "\nframes 1\nclick OK\nframes 3\n");
		Assert.True(File.Exists(path), "saved: " + Room.Screen());
		// A successful save stores the file's folder under "defFilePath".
		Assert.Equal(Path.GetDirectoryName(path), PlayerPrefs.GetString("defFilePath"));
	}

	// the menu's "COMMUNITY" / "WATCH REPLAYS" with the file browser
	static void OpenFromMenu(string path)
	{
		Room.Start();
		Room.Run("click COMMUNITY\nframes 2\nclick WATCH REPLAYS\nframes 3\n");
		Assert.Contains("Open Replay", Room.Screen());
		// With empty text, FieldWith returns the last field line on the screen.
		Room.Run("type " + FieldWith(Room.Screen(), "") + " " + path + "\nframes 1\nclick OK\nframes 3\n");
	}

	[Fact]
	public void RecordSaveOpenAndPlayWithPauseSeekAndSpeed()
	{
		string path = TempFile(".b3r");
		try {
			RecordAndSave(path);
			CBASPlayer me = GameManager.instance.localPlayer.basPlayer;
			// Captured before opening, so they can be compared with the player the replay
			// recreates.
			int[] recorded = { GameManager.instance.localPlayerIndex, me.proLevel, me.rankPoints, me.rankGames };
			byte[] bytes = File.ReadAllBytes(path);
			Assert.Equal("b3r", Encoding.ASCII.GetString(bytes, 0, 3));
			// The 16-bit version follows the three magic letters at offset 3, and the 32-bit frame
			// count follows it at offset 5.
			Assert.Equal(StaticVariables.replayVersion, BitConverter.ToInt16(bytes, 3));
			Assert.True(BitConverter.ToUInt32(bytes, 5) > 10, "frames recorded");

			OpenFromMenu(path);
			ReplayManager rm = ReplayManager.instance;
			Assert.True(Room.WaitUntil(() => rm.isPlaying && GameManager.instance != null && rm.currentFrame > 0, 20), "playing: " + Room.Screen());
			Assert.Contains("Pause", Room.Screen());
			// the player as he was recorded
			CBASPlayer played = GameManager.instance.players[recorded[0]].basPlayer;
			Assert.Equal(recorded, new[] { recorded[0], played.proLevel, played.rankPoints, played.rankGames });

			Room.Run("click Pause\nframes 3\n");
			Assert.True(rm.isPaused);
			uint at = rm.currentFrame;
			Room.Run("frames 30\n");
			Assert.Equal(at, rm.currentFrame);

			// The speed button shows the current speed, so one click from x1 sets 2.
			Room.Run("click x1\nframes 2\n");
			Assert.Equal(2f, rm.playingSpeed);
			// << rewinds to frame 0 while still paused.
			Room.Run("click <<\nframes 2\n");
			Assert.Equal(0u, rm.currentFrame);
			Room.Run("click Play\nframes 10\n");
			Assert.False(rm.isPaused);
			Assert.True(rm.currentFrame > 0);
			Room.Run("click >>\nframes 2\n");
			Assert.True(Room.WaitUntil(() => rm.isPlayEnded, 20), "played to the end");
		}
		finally {
			File.Delete(path);
			// Clears the singleton's playback state whether or not an assertion failed.
			ReplayManager.instance.isPlaying = false;
			ReplayManager.instance.playingSpeed = 1;
		}
	}

	[Fact]
	public void TheDemoReplayPlaysFromTheTips()
	{
		Room.Start();
		Room.Run("click Read Tips\nframes 2\nclick Click here\nframes 3\n");
		ReplayManager rm = ReplayManager.instance;
		try {
			Assert.True(Room.WaitUntil(() => rm.isPlaying && rm.isDemoReplay && rm.framesCount > 0 && GameManager.instance != null, 20), "demo: " + Room.Screen());
			Assert.True(Room.WaitUntil(() => rm.currentFrame > 5, 10));
		}
		finally {
			rm.isPlaying = false;
			rm.isDemoReplay = false;
		}
	}

	[Fact]
	public void AGoalIsShownAgainFromThePast()
	{
		Room.Host();
		GameManager gm = GameManager.instance;
		// Puts the host on Red so that the score added below goes to a team he plays in.
		gm.ChangeTeamAtHelper(gm.localPlayerIndex, Team.Red);
		Room.Run("click Start Game\nframes 2\n");
		Assert.True(Room.WaitUntil(() => gm.gameStatus == GameStatus.Play, 20), "playing");
		// Three seconds of play give the after-goal recorder something to show when the goal
		// comes.
		Room.Run("wait 3\n");
		Assert.True(ReplayAGManager.instance.isRecording);
		gm.StartCoroutine(gm.AddScore(Team.Red));
		Assert.True(Room.WaitUntil(() => ReplayAGManager.instance.isPlaying, 10), "after-goal replay");
		Assert.Contains("REPLAY", Room.Screen());
	}

	[Fact]
	public void AFileThatIsNoReplayIsRefused()
	{
		string path = TempFile(".txt");
		File.WriteAllText(path, "these are not the bytes of a replay");
		try {
			OpenFromMenu(path);
			Assert.True(Room.WaitFor("It is not a replay or the file is broken.", 10));
			Assert.False(ReplayManager.instance.isPlaying);
		}
		finally {
			File.Delete(path);
		}
	}

	// the rules

	[Fact]
	public void TheHeaderIsCheckedBeforeAnythingIsPlayed()
	{
		Room.Start();
		ReplayManager rm = ReplayManager.instance;
		// Three refusals: all zeros (no magic), "xyz" padded to 23 bytes (wrong magic but long
		// enough), and a well-formed version-22 file whose first byte becomes 'B'.
		foreach (byte[] bad in new[] {
			new byte[12], Encoding.ASCII.GetBytes("xyz").Concat(new byte[20]),
			Replay(22, 1, new byte[0], new byte[0]).Replace(0, (byte)'B') }) {
			// Cleared so that the assertion below sees only the message set by this load.
			Menu.instance.errorMessage = string.Empty;
			rm.StartCoroutine(rm.LoadReplay("", bad));
			Room.Run("frames 3\n");
			Assert.False(rm.isPlaying);
			Assert.Equal("It is not a replay or the file is broken.", Menu.instance.errorMessage);
		}
	}

	[Fact]
	public void OldAndNewReplaysReadTheirOwnPlayerFormats()
	{
		Room.Start();
		ReplayManager rm = ReplayManager.instance;
		try {
			// version 4: index, team, nick, country, admin; spectators only, so a frame is the ball
			// (position and rotation as floats)
			byte[] funcs = Func(1, (byte)0, (byte)Team.Spec, "OldTimer", "pl", true);
			// Each frame is 28 bytes, seven 4-byte floats, so two frames take 56 bytes after the
			// function block.
			rm.StartCoroutine(rm.LoadReplay("", Replay(4, 2, funcs, new byte[2 * 28])));
			Assert.True(Room.WaitUntil(() => GameManager.instance != null && GameManager.instance.players[0].exist, 10));
			Assert.Equal("OldTimer", GameManager.instance.players[0].nick);
			Assert.True(GameManager.instance.players[0].isAdmin);
			Assert.Equal(4, rm.replayVersion);

			// version 22: also the tags, rank, login, items, field position, status and shirts
			funcs = Func(1, (byte)1, (byte)Team.Spec, "NewKid", "de", false, "TAG", (byte)Rank.User, (byte)LoginStatus.Logged,
				0, 0, 0, 3, 1200, 7, (byte)0, (byte)BASPlayerStatus.Active, false, false);
			rm.StartCoroutine(rm.LoadReplay("", Replay(22, 2, funcs, new byte[0])));
			Assert.True(Room.WaitUntil(() => rm.replayVersion == 22 && GameManager.instance.players[1].exist, 10));
			// In version 22 the nick is shown as the tag, " ^0", then the nick.
			Assert.Equal("TAG ^0NewKid", GameManager.instance.players[1].nick);
			Assert.Equal(LoginStatus.Logged, GameManager.instance.players[1].basPlayer.loginStatus);
			Assert.Equal(3, GameManager.instance.players[1].basPlayer.proLevel);
		}
		finally {
			rm.isPlaying = false;
		}
	}

	[Fact]
	public void AChatLineIsRecordedAndPlayedBack()
	{
		Room.Start();
		ReplayManager rm = ReplayManager.instance;
		try {
			// Function 7 carries the chat text, an empty string and a false flag.
			byte[] funcs = Func(7, "a recorded line", string.Empty, false);
			rm.StartCoroutine(rm.LoadReplay("", Replay(22, 2, funcs, new byte[0])));
			Assert.True(Room.WaitUntil(() => rm.isPlaying && GameManager.instance != null && Room.ChatText().Contains("a recorded line"), 10));
		}
		finally {
			rm.isPlaying = false;
		}
	}

	// a replay file: "b3r", the version, the frames, the functions' length, the functions, the frames
	static byte[] Replay(short version, uint frames, byte[] funcs, byte[] framesBytes)
	{
		// Offsets: magic 0–2, version 3–4, frame count 5–8, function length 9–12, functions from
		// 13. For example, Replay(4, 2, f, 56 bytes) is 13 + f.Length + 56 bytes long.
		List<byte> b = new List<byte>(Encoding.ASCII.GetBytes("b3r"));
		b.AddRange(BitConverter.GetBytes(version));
		b.AddRange(BitConverter.GetBytes(frames));
		b.AddRange(BitConverter.GetBytes((uint)funcs.Length));
		b.AddRange(funcs);
		b.AddRange(framesBytes);
		return b.ToArray();
	}

	// one function at frame 0, its parameters as the recorder writes them
	static byte[] Func(byte id, params object[] args)
	{
		// Each function starts with its frame number, here 0 as a 4-byte uint, then its id byte.
		List<byte> b = new List<byte>(BitConverter.GetBytes(0u)) { id };
		foreach (object a in args) {
			switch (a) {
			case byte v: b.Add(v); break;
			case bool v: b.Add(v ? (byte)1 : (byte)0); break;
			case int v: b.AddRange(BitConverter.GetBytes(v)); break;
			case string v:
				// A string is a ushort character count, then two bytes per character, high byte
				// first: 'A' (65) becomes 0, 65.
				b.AddRange(BitConverter.GetBytes((ushort)v.Length));
				foreach (char c in v) { b.Add((byte)(c / 256)); b.Add((byte)(c % 256)); }
				break;
			}
		}
		return b.ToArray();
	}

	// the number of the text field whose value contains text (the last field when none does)
	static int FieldWith(string screen, string text)
	{
		// The first field line is always taken. After that, a field replaces it only when it
		// contains text. Empty text matches every field, so the last one wins. When no field
		// contains the text, the first field's number is kept.
		int found = 0;
		foreach (string line in screen.Split('\n'))
			if (line.StartsWith("field ") && (found == 0 || text.Length == 0 || line.Contains(text)))
				found = Room.FieldNumber(line);
		return found;
	}
}

static class ByteArrays
{
	public static byte[] Concat(this byte[] a, byte[] b)
	{
		byte[] r = new byte[a.Length + b.Length];
		a.CopyTo(r, 0);
		b.CopyTo(r, a.Length);
		return r;
	}

	/// <summary>
	/// Writes into a itself and returns the same array, so the caller's bytes are changed.
	/// </summary>
	public static byte[] Replace(this byte[] a, int index, byte value)
	{
		a[index] = value;
		return a;
	}
}
