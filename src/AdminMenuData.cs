/*
 * Defines serializable records for admin-menu lookup results. CResultTab gathers one tab's player,
 * team, related players, devices, ban-form input and paging state, using CResultPlayer,
 * CResultTeam and CResultDevice records. Building a CResultTab needs AdminManager.instance to
 * exist already.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class CResultTab {
	public ResultTabType type;
	public string name;
	public CResultPlayer player;
	public CResultTeam team;
	public CResultPlayer[] teamPlayers;
	public CResultPlayer[] players;
	public Vector2 scrollPosition;
	public ResultIpType ipType;
	public CResultTeam[] teams;
	public CResultDevice[] devices;
	public CResultPlayer[] relatedByDevice;
	public CResultPlayer[] relatedByIp;
	public bool banButtons;
	public bool unbanButtons;
	public bool isThisMute;
	public string banDescriptionStr;
	public string banCommentStr;
	public int banDurationIndex;
	public string unbanCommentStr;
	/// <summary>
	/// One flag per ban reason, matched by index to AdminManager.instance.banReasons, so its length
	/// follows that collection's size when the tab is built.
	/// </summary>
	public bool[] banReasonsChecked;
	public int banCount;
	public int banCurrentPageCount;
	public int currentPage;
	public CResultPlayer[] banLogRow;
	public CResultTab() {
		isThisMute = true;
		// Ban and unban text fields start empty rather than null, while the player, team and
		// device arrays stay null until they are assigned.
		banDescriptionStr = string.Empty;
		banCommentStr = string.Empty;
		unbanCommentStr = string.Empty;
		player = new CResultPlayer();
		team = new CResultTeam();
		// Reads AdminManager.instance, so creating a tab before that instance exists fails. Later
		// changes to banReasons do not resize this array.
		banReasonsChecked = new bool[Extensions.get_length(AdminManager.instance.banReasons)];
	}
}
[Serializable]
public class CResultPlayer {
	public string nickColors;
	public string tag;
	public BASPlayerStatus status;
	public string regDatetime;
	public string checkTime;
	public string countryCode;
	public Texture flagTexture;
	public string deviceID;
	public string joinDateTime;
	public string playerRank;
	public string banAdminLogin;
	public string banDatetime;
	public string banEndDatetime;
	public string banDescription;
	public string banComment;
	public string banLogAction;
	public CResultPlayer() {
	}
}
[Serializable]
public class CResultTeam {
	public string tag;
	public string name;
	public string createDatetime;
	public string joinDateTime;
	public string playerRank;
	public CResultTeam() {
	}
}
[Serializable]
public class CResultDevice {
	public string deviceID;
	public int counter;
	public string checkTime;
	public CResultDevice() {
	}
}
[Serializable]
public class CResultHelper {
	public string str;
	public CResultHelper() {
	}
}
