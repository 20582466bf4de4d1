using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The helpers every scene shares: text and colour codes, hashes and dates, the packed network
/// encodings, small array helpers, stats and the master server registration.
/// </summary>
public static partial class StaticVariables
{
	// ---- text and colours ----

	// The text in a rich-text colour tag; color is hex "RRGGBB" or "RRGGBBAA", with or without '#'.
	public static string AddHTMLColor(string text, string color)
	{
		if (string.IsNullOrEmpty(color))
			return text;
		return "<color=#" + color.TrimStart('#') + ">" + text + "</color>";
	}

	// Drops the black code ^x (and ^9, the black digit) so a nick or message cannot hide itself.
	public static string RemoveBlackColor(string str)
	{
		if (string.IsNullOrEmpty(str))
			return str;
		StringBuilder sb = new StringBuilder(str.Length);
		for (int i = 0; i < str.Length; i++) {
			if (str[i] == '^' && i + 1 < str.Length && (str[i + 1] == 'x' || str[i + 1] == 'X' || str[i + 1] == '9')) {
				i++;
				continue;
			}
			sb.Append(str[i]);
		}
		return sb.ToString();
	}

	public static string RemoveNewLines(string str)
	{
		if (string.IsNullOrEmpty(str))
			return str;
		return str.Replace("\r", string.Empty).Replace("\n", string.Empty);
	}

	// "#RRGGBB" or "#RRGGBBAA" (the '#' optional) to a colour; anything unreadable is white.
	public static Color HexColorToColor(string hex)
	{
		if (hex == null)
			return Color.white;
		hex = hex.Trim().TrimStart('#');
		if (hex.Length != 6 && hex.Length != 8)
			return Color.white;
		byte[] c = new byte[4] { 255, 255, 255, 255 };
		for (int i = 0; i < hex.Length / 2; i++)
			if (!byte.TryParse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out c[i]))
				return Color.white;
		return new Color(c[0] / 255f, c[1] / 255f, c[2] / 255f, c[3] / 255f);
	}

	// Distance of two colours in RGB (0 the same, 1 the farthest); perceptual weighs the channels
	// as the eye does (red 0.3, green 0.59, blue 0.11).
	public static float GetColorDiff(Color a, Color b, bool perceptual)
	{
		float dr = a.r - b.r, dg = a.g - b.g, db = a.b - b.b;
		if (perceptual)
			return Mathf.Sqrt(0.3f * dr * dr + 0.59f * dg * dg + 0.11f * db * db);
		return Mathf.Sqrt((dr * dr + dg * dg + db * db) / 3f);
	}

	// The shadow code drawn under a pro player's nick: white (^0) under a dark nick, else black (^x).
	public static string GetBGColor(string nick)
	{
		Color c = FirstCodeColor(nick);
		float luma = 0.3f * c.r + 0.59f * c.g + 0.11f * c.b;
		return luma < 0.25f ? "^0" : "^x";
	}

	static Color FirstCodeColor(string str)
	{
		if (!string.IsNullOrEmpty(str))
			for (int i = 0; i + 1 < str.Length; i++) {
				if (str[i] != '^' || !IsCode(str[i + 1]))
					continue;
				char code = char.ToLowerInvariant(str[i + 1]);
				return HexColorToColor(code <= '9' ? digitColors[code - '0'] : letterColors[code - 'a']);
			}
		return Color.white;
	}

	// The colour code a ping is shown in: green up to 80 ms, yellow up to 150, red above.
	public static string PingToColorStr(int ping)
	{
		if (ping <= 80)
			return "^2";
		if (ping <= 150)
			return "^4";
		return "^1";
	}

	// ---- nicks and accounts ----

	// A nick as the game accepts it: one line, no tabs, trimmed, at most maxLengthNick visible
	// characters. An empty nick gets a guest name when isNickname is set.
	public static string ValidateNick(string nick, bool isNickname)
	{
		string s = (nick ?? string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", " ").Trim();
		// cut at maxLengthNick visible characters, colour codes kept
		StringBuilder sb = new StringBuilder();
		int visible = 0;
		for (int i = 0; i < s.Length; i++) {
			if (s[i] == '^' && i + 1 < s.Length && IsCode(s[i + 1])) {
				sb.Append(s[i]).Append(s[i + 1]);
				i++;
				continue;
			}
			if (visible >= maxLengthNick)
				break;
			sb.Append(s[i]);
			visible++;
		}
		s = sb.ToString().Trim();
		// a trailing lone '^' would swallow the next text's first character
		while (s.EndsWith("^"))
			s = s.Substring(0, s.Length - 1);
		if (isNickname && ColorsToHTML(s, true).Trim() == string.Empty)
			s = "Guest" + UnityEngine.Random.Range(1000, 10000);
		return s;
	}

	// The login of a nick: without its colour codes, lower case.
	public static string NickToLogin(string nick)
	{
		if (string.IsNullOrEmpty(nick))
			return string.Empty;
		StringBuilder sb = new StringBuilder(nick.Length);
		for (int i = 0; i < nick.Length; i++) {
			if (nick[i] == '^' && i + 1 < nick.Length) {
				i++;
				continue;
			}
			sb.Append(nick[i]);
		}
		return sb.ToString().ToLowerInvariant();
	}

	// Lowercase hex SHA-1 of the UTF-8 bytes.
	public static string Sha1Sum(string str)
	{
		byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(str ?? string.Empty));
		return Convert.ToHexStringLower(hash);
	}

	// The shirt code of a team tag as the server names its shirts: lowercase hex of the UTF-8 bytes
	// of the plain tag (colour codes dropped, lower case). An empty tag has no code.
	public static string CipherCode(string tag)
	{
		if (string.IsNullOrEmpty(tag))
			return string.Empty;
		return Convert.ToHexStringLower(Encoding.UTF8.GetBytes(NickToLogin(tag)));
	}

	public static string GenerateRandomString_AZaz09(int length)
	{
		const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
		StringBuilder sb = new StringBuilder(length);
		for (int i = 0; i < length; i++)
			sb.Append(chars[UnityEngine.Random.Range(0, chars.Length)]);
		return sb.ToString();
	}

	static readonly string[] euCountries = {
		"AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE"
	};

	public static bool IsEUCountry(string countryCode)
	{
		return !string.IsNullOrEmpty(countryCode) && Array.IndexOf(euCountries, countryCode.Trim().ToUpperInvariant()) >= 0;
	}

	// ---- dates and times ----

	// A server date "yyyy-MM-dd HH:mm:ss" (UTC) to seconds since 1970-01-01; 0 when unreadable.
	public static long StrDateTimeToTime(string str)
	{
		DateTime t;
		if (str == null || !DateTime.TryParseExact(str.Trim(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture,
			DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out t))
			return 0;
		return (long)(t - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	// Seconds as a clock: "m:ss" when shortFormat, else "h:mm:ss"; withDays puts whole days first
	// ("2d 3:04:05"). Negative times count as 0.
	public static string ToTimeString(double time, bool shortFormat, bool withDays = false)
	{
		long t = time > 0 ? (long)time : 0;
		long days = withDays ? t / 86400 : 0;
		t -= days * 86400;
		long h = t / 3600, m = (t % 3600) / 60, s = t % 60;
		string str;
		if (shortFormat)
			str = (h * 60 + m) + ":" + s.ToString("00");
		else
			str = h + ":" + m.ToString("00") + ":" + s.ToString("00");
		return days > 0 ? days + "d " + str : str;
	}

	// The time left of a pro account or a ban in words: the largest unit ("3 days", "5 hours",
	// "12 minutes", "40 seconds").
	public static string ToProEndTimeString(float time)
	{
		if (time < 0)
			time = 0;
		if (time >= 86400)
			return Unit((int)(time / 86400), "day");
		if (time >= 3600)
			return Unit((int)(time / 3600), "hour");
		if (time >= 60)
			return Unit((int)(time / 60), "minute");
		return Unit((int)time, "second");
	}

	static string Unit(int n, string unit)
	{
		return n + " " + unit + (n == 1 ? string.Empty : "s");
	}

	// The match clock of the HUD: "mm:ss".
	public static string GetTimerString(int minutes, int seconds, int miliseconds)
	{
		return minutes.ToString("00") + ":" + seconds.ToString("00");
	}

	// Coins with thousands separated by spaces: 1234567 -> "1 234 567".
	public static string NumberToPriceFormat(int number)
	{
		return number.ToString("#,0", CultureInfo.InvariantCulture).Replace(',', ' ');
	}

	// A number as the server writes it (a '.' or ',' decimal point); 0 when unreadable.
	public static float ParseFloat(string str)
	{
		float f;
		if (str != null && float.TryParse(str.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		return 0f;
	}

	// Reads one JSON object into data: numbers without a fraction become boxed ints, others
	// floats, true/false bools, strings strings. data is null when the text is no JSON object.
	public static void ParseData(string json)
	{
		data = null;
		if (string.IsNullOrEmpty(json))
			return;
		try {
			using (JsonDocument doc = JsonDocument.Parse(json)) {
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
					return;
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					d[p.Name] = JsonValue(p.Value);
				data = d;
			}
		}
		catch (JsonException) {
			data = null;
		}
	}

	static object JsonValue(JsonElement e)
	{
		switch (e.ValueKind) {
			case JsonValueKind.Number:
				int i;
				if (e.TryGetInt32(out i))
					return i;
				return (float)e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Null:
				return null;
			default:
				return e.GetRawText();
		}
	}

	// ---- packed network and replay encodings (each character holds one byte) ----

	// -1..1 (a quaternion component, a 0..1 fraction) in one character.
	public static char FloatTo1Char(float value)
	{
		return (char)Mathf.RoundToInt((Mathf.Clamp(value, -1f, 1f) + 1f) * 127.5f);
	}

	public static float Char1ToFloat(char c)
	{
		return (c & 0xff) / 127.5f - 1f;
	}

	// -512..512 in two characters (1/64 steps): part 0 is the high byte, part 1 the low byte.
	public static char FloatTo2Chars(float value, int part)
	{
		int v = Mathf.RoundToInt((Mathf.Clamp(value, -512f, 511.984f) + 512f) * 64f);
		if (v > 0xffff)
			v = 0xffff;
		return (char)(part == 0 ? (v >> 8) & 0xff : v & 0xff);
	}

	public static float Char2ToFloat(char c0, char c1)
	{
		return (((c0 & 0xff) << 8) | (c1 & 0xff)) / 64f - 512f;
	}

	// An angle in degrees (any turn) in two characters: 0..360 in 65536 steps.
	public static char Angle360To2Chars(float angle, int part)
	{
		float a = angle % 360f;
		if (a < 0)
			a += 360f;
		int v = Mathf.RoundToInt(a / 360f * 65536f) & 0xffff;
		return (char)(part == 0 ? (v >> 8) & 0xff : v & 0xff);
	}

	public static float Char2ToAngle360(char c0, char c1)
	{
		return (((c0 & 0xff) << 8) | (c1 & 0xff)) * 360f / 65536f;
	}

	// ---- time ----

	// The frame's unscaled time, or 0 while the game is paused.
	public static float UnscaledDeltaTimeOrPause()
	{
		if (GameManager.instance != null && GameManager.instance.isPaused)
			return 0f;
		return Time.unscaledDeltaTime;
	}

	// ---- arrays ----

	// Shuffles the first length entries.
	public static void RandomizeIntArray(int[] array, int length)
	{
		if (array == null)
			return;
		length = Mathf.Min(length, array.Length);
		for (int i = length - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			int t = array[i];
			array[i] = array[j];
			array[j] = t;
		}
	}

	public static void RandomizeBuiltinArrayInt(int[] array)
	{
		if (array != null)
			RandomizeIntArray(array, array.Length);
	}

	public static void RandomizeBuiltinArray(object[] array)
	{
		if (array == null)
			return;
		for (int i = array.Length - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			object t = array[i];
			array[i] = array[j];
			array[j] = t;
		}
	}

	// ---- addresses ----

	// "a.b.c.d" to its number (a the highest byte); 0 when unreadable.
	public static uint AddressToUInt(string address)
	{
		IPAddress ip;
		if (address == null || !IPAddress.TryParse(address.Trim(), out ip) || ip.AddressFamily != AddressFamily.InterNetwork)
			return 0;
		byte[] b = ip.GetAddressBytes();
		return ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
	}

	// This machine's IPv4 address on the local network (127.0.0.1 when it has none).
	public static string GetLocalIP()
	{
		try {
			foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
				if (ip.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(ip))
					return ip.ToString();
		}
		catch (SocketException) {
		}
		return "127.0.0.1";
	}

	// ---- pages, drawing, assets ----

	public static void OpenURLTop(string url)
	{
		Application.OpenURL(url);
	}

	// The menu background stretched over the screen.
	public static void DrawBG(Texture texture)
	{
		if (texture == null)
			return;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture, ScaleMode.ScaleAndCrop);
	}

	// An editor tool (the combined grass meshes): only the editor can write assets.
	public static void SaveMeshToAssets(Mesh mesh, string path)
	{
		Debug.Log("SaveMeshToAssets: " + path + " (editor only)");
	}

	// ---- the game server ----

	// Sends named values to the stats page (names[i] = values[i]); the answer is not awaited.
	public static void SendStats(string[] names, string[] values)
	{
		if (names == null || values == null || string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
			return;
		WWWForm form = new WWWForm();
		for (int i = 0; i < names.Length && i < values.Length; i++)
			form.AddField(names[i], values[i] ?? string.Empty);
		new WWW(domain + "/tools/stats.php", form);
	}

	// The comment a hosted room is listed with: [0] the room flags digit ('0' plus 1 for a
	// beginners' room and 2 for a dedicated server), [1..2] the country code, [3..7] the version,
	// [8] the stadium and [9] the double goal (each one-based from '0': stadium 0 is '1'), then
	// from [10] the players as "team tag nick" triples (team R, B or S; tag ^0 when none).
	public static string MasterServerComment(string country, int stadiumIndex, bool doubleGoal, bool dedicated, string players)
	{
		string cc = ((country ?? string.Empty) + "  ").Substring(0, 2);
		int flags = (roomIsBeginner ? 1 : 0) + (dedicated ? 2 : 0);
		return (char)('0' + flags) + cc + versionString + (char)('0' + stadiumIndex + 1) + (char)('0' + (doubleGoal ? 1 : 0) + 1) + players;
	}

	// The players part of the comment: " R tag nick" for each player (a space in a tag or nick
	// becomes a no-break space, so the triples stay three words).
	public static string MasterServerPlayers()
	{
		StringBuilder sb = new StringBuilder();
		GameManager gm = GameManager.instance;
		if (gm == null || gm.players == null)
			return string.Empty;
		for (int i = 0; i < gm.players.Length; i++) {
			CPlayer p = gm.players[i];
			// the dedicated server's own slot is no player
			if (p == null || !p.exist || (i == 0 && GlobalManager.instance && GlobalManager.instance.isDedicated))
				continue;
			string team = p.team == Team.Red ? "R" : (p.team == Team.Blue ? "B" : "S");
			string tag = p.basPlayer != null && !string.IsNullOrEmpty(p.basPlayer.currentTagColors) ? p.basPlayer.currentTagColors : "^0";
			// the bare nick (the shown one starts with the tag)
			string nick = p.basPlayer != null && !string.IsNullOrEmpty(p.basPlayer.nickColors) ? p.basPlayer.nickColors : (p.nick ?? string.Empty);
			sb.Append(' ').Append(team).Append(' ').Append(tag.Replace(' ', '\u00a0')).Append(' ').Append(nick.Replace(' ', '\u00a0'));
		}
		return sb.ToString();
	}

	// Registers (or updates) the hosted room at the master server with its name and comment. A
	// room not shown on the list is not registered.
	public static IEnumerator RegisterServerAtMasterServer()
	{
		// one frame, so the stadium and players changed this frame are in the comment
		yield return null;
		if (!Network.isServer || !roomShowOnList)
			yield break;
		int stadium = GameManager.instance != null ? GameManager.instance.currentStadiumIndex : 0;
		if (stadium < 0)
			stadium = 0;
		string name = connectedServerName == string.Empty ? "Room" : connectedServerName;
		bool dedicated = GlobalManager.instance && GlobalManager.instance.isDedicated;
		MasterServer.RegisterHost(gameTypeName, name, MasterServerComment(countryCode, stadium, false, dedicated, MasterServerPlayers()));
	}
}
