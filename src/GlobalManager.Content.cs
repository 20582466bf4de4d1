using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the game reads from its web server (news, top ranks, a player's profile) and the lists
/// drawn from it; the sport filters of the stadiums.
/// </summary>
public partial class GlobalManager : MonoBehaviour
{
	// the sport filters the picker shows, with their names
	private static readonly int[] sportFilters = { 1, 2, 3, 4, 5, 6, 7, 8, 10, 11 };
	private static readonly string[] sportNames = { "Soccer", "Basketball", "Hockey", "Volleyball", "Fun", "Penalties", "Racing", "Ranked", "Handball", "Battle Royale" };
	private Vector2 topRanksScroll;

	// News from the game server: line 1 the news number, then date|topic|description|buttonLabel|buttonLink.
	public virtual IEnumerator LoadNews()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
			yield break;
		WWW www = new WWW(StaticVariables.domain + "/tools/news.txt?rnd=" + UnityEngine.Random.Range(1, 100000));
		yield return www;
		if (www.error != null)
		{
			Debug.Log("News: " + www.error);
			yield break;
		}
		string[] lines = www.text.Replace("\r", string.Empty).Split('\n');
		int number;
		if (lines.Length == 0 || !int.TryParse(lines[0].Trim(), out number))
			yield break;
		List<CNews> list = new List<CNews>();
		List<string> texts = new List<string>();
		for (int i = 1; i < lines.Length; i++)
		{
			string[] f = lines[i].Split('|');
			if (f.Length < 5)
				continue;
			CNews n = new CNews();
			n.topic = f[1];
			n.description = f[2];
			n.buttonLabel = f[3];
			n.buttonLink = f[4];
			list.Add(n);
			texts.Add("^3" + f[0] + " ^0" + f[1] + "\n" + f[2]);
		}
		news = list.ToArray();
		newsStr = texts.ToArray();
		newsNumber = number;
	}

	// The top players: rankPoints|rankGames|countryCode|nickColors, best first.
	public virtual IEnumerator LoadTopRank()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
			yield break;
		WWW www = new WWW(StaticVariables.domain + "/tools/top.txt?count=100&rnd=" + UnityEngine.Random.Range(1, 100000));
		yield return www;
		if (www.error != null)
		{
			Debug.Log("Top ranks: " + www.error);
			yield break;
		}
		List<CTopRankPlayer> list = new List<CTopRankPlayer>();
		foreach (string line in www.text.Replace("\r", string.Empty).Split('\n'))
		{
			string[] f = line.Split('|');
			int points, games;
			if (f.Length < 4 || !int.TryParse(f[0], out points) || !int.TryParse(f[1], out games))
				continue;
			CTopRankPlayer p = new CTopRankPlayer();
			p.rankPoints = points;
			p.rankGames = games;
			p.nick = f[3];
			// an unknown country shows the empty flag
			p.SetFlag(f[2].Length == 2 ? f[2] : "  ");
			list.Add(p);
		}
		topRankPlayers = list;
	}

	// The top players list, in the caller's layout area (offset moves it).
	public virtual void ShowTopRanks(Vector2 offset)
	{
		GUILayout.Space(offset.y);
		if (topRankPlayers.Count == 0)
		{
			GUILayout.Label("Loading...");
			return;
		}
		topRanksScroll = GUILayout.BeginScrollView(topRanksScroll, GUILayout.Height(420));
		for (int i = 0; i < topRankPlayers.Count; i++)
		{
			CTopRankPlayer p = topRankPlayers[i];
			GUILayout.BeginHorizontal();
			GUILayout.Space(offset.x);
			GUILayout.Label((i + 1) + ".", GUILayout.Width(40));
			if (p.flagTexture)
				GUILayout.Label(p.flagTexture, GUILayout.Width(24));
			GUILayout.Label(StaticVariables.ColorsToHTML(p.nick, false, false, true), GUILayout.Width(180));
			GUILayout.Label(p.rankPoints + " (" + p.rankGames + ")");
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	// One player of a team list: flag, nick and rank points (index -1: a preview, -2: dragged).
	public virtual void ShowPlayer(Rect rect, CPlayer player, int index, int playerIndex)
	{
		if (player == null)
			return;
		GUI.Box(rect, string.Empty, index == -2 ? "BoxTransparent" : "Box");
		float x = rect.x + 5;
		if (player.flagTexture)
		{
			GUI.DrawTexture(new Rect(x, rect.y + (rect.height - 11) * 0.5f, 16, 11), player.flagTexture);
			x += 20;
		}
		bool isPro = player.basPlayer != null && player.basPlayer.loginStatus == LoginStatus.Logged && player.basPlayer.proLevel >= 1;
		GUI.Label(new Rect(x, rect.y, rect.width - (x - rect.x) - 50, rect.height), StaticVariables.ColorsToHTML(player.nick, false, false, isPro));
		if (player.basPlayer != null && player.basPlayer.loginStatus == LoginStatus.Logged)
			GUI.Label(new Rect(rect.x + rect.width - 50, rect.y, 45, rect.height), string.Empty + player.basPlayer.rankPoints);
	}

	// A request to the game server for a profile (e.g. a bot's): the page path is asked of this
	// game's server (url is the address the original code names; only its path is used).
	// callback(result, error): result is StaticVariables.emptyFunctionResult when nothing came.
	public virtual IEnumerator GetPlayerInformation(string url, string path, string postData, Action<string, string> callback)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
		{
			callback(StaticVariables.emptyFunctionResult, "no game server");
			yield break;
		}
		string address = StaticVariables.domain + "/" + path.TrimStart('/');
		WWW www = string.IsNullOrEmpty(postData) ? new WWW(address) : new WWW(address, System.Text.Encoding.UTF8.GetBytes(postData));
		yield return www;
		if (www.error != null || www.text == string.Empty)
			callback(StaticVariables.emptyFunctionResult, www.error ?? "empty answer");
		else
			callback(www.text, string.Empty);
	}

	// The sport filter of a stadium (8 the ranked stadium).
	public virtual int StadiumIndexToFilter(int stadiumIndex)
	{
		switch (stadiumIndex)
		{
			case 69: return 2;
			case 77: return 3;
			case 75: case 76: case 39: return 4;
			case 81: case 82: case 38: return 5;
			case 37: return 6;
			case 46: case 47: case 48: case 49: return 7;
			case 83: return 8;
			case 84: return 10;
			case 85: return 11;
		}
		if (stadiumIndex < 0 || stadiumIndex >= StaticVariables.stadiums.Length)
			return 1;
		string name = StaticVariables.stadiums[stadiumIndex];
		if (name.StartsWith("Race") || name.StartsWith("Racing"))
			return 7;
		if (name.Contains("PPong") || name.Contains("Ping Pong") || name.StartsWith("Volleyball"))
			return 4;
		if (name.StartsWith("Darts") || name.StartsWith("Targets") || name == "Three Balls" || name == "Fire")
			return 5;
		return 1;
	}

	/// <summary>
	/// The sport picker: one button a sport in a row inside rect, margin.x in from the sides and
	/// margin.y from the top and bottom; returns the picked filter (the current one when nothing is
	/// clicked). showNames writes the names beside the icons; showRanked adds the ranked filter 8;
	/// showNewSports adds handball and battle royale; showFun adds the fun modes.
	/// </summary>
	public virtual int ServiceSportsList(Rect rect, Vector2 margin, int current, bool showNames, bool showRanked, bool showNewSports, bool showFun)
	{
		List<int> shown = new List<int>();
		for (int i = 0; i < sportFilters.Length; i++)
		{
			int f = sportFilters[i];
			if ((f == 8 && !showRanked) || ((f == 10 || f == 11) && !showNewSports) || (f == 5 && !showFun))
				continue;
			shown.Add(i);
		}
		float w = (rect.width - margin.x * 2) / Mathf.Max(1, shown.Count);
		float h = rect.height - margin.y * 2;
		int result = current;
		for (int n = 0; n < shown.Count; n++)
		{
			int i = shown[n];
			Texture icon = filterSmallIcons != null && sportFilters[i] < filterSmallIcons.Length ? filterSmallIcons[sportFilters[i]] : null;
			GUIContent content = showNames ? new GUIContent(sportNames[i], icon) : new GUIContent(icon ? string.Empty : sportNames[i], icon);
			Rect r = new Rect(rect.x + margin.x + n * w, rect.y + margin.y, w - 2, h);
			if (GUI.Button(r, content, sportFilters[i] == current ? "ButtonBlue" : "Button"))
				result = sportFilters[i];
		}
		return result;
	}

	// The local player's place in a bot game: the goalkeeper or an attacker.
	public virtual void ChangeBotGamePlayerPosition(FieldPosition position)
	{
		if (BASManager.instance)
			BASManager.instance.basPlayer.fieldPosition = position;
		if (GameManager.instance && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.basPlayer != null)
			GameManager.instance.localPlayer.basPlayer.fieldPosition = position;
		SaveOptions();
	}
}
