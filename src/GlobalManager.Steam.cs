using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Steamworks;

/// <summary>
/// The Steam side: the sign-in ticket that logs the account in, item drops, achievements and the
/// store, market and inventory pages (in the Steam overlay).
/// </summary>
public partial class GlobalManager : MonoBehaviour
{
	// Steam's community pages of the game's items (shown in the overlay)
	private const string steamStoreUrl = "https://store.steampowered.com/itemstore/";
	private const string steamMarketUrl = "https://steamcommunity.com/market/search?appid=";
	private const string steamInventoryUrl = "https://steamcommunity.com/my/inventory/";

	// the item drop lists of the game's Steam inventory
	private const int firstTimeDropListID = 1000;
	private const int normalDropListID = 1001;

	// achievements reached while Steam was not there, set when it is
	private readonly List<string> pendingAchievements = new List<string>();

	private Callback<GetAuthSessionTicketResponse_t> authTicketCallback;
	private byte[] authTicket;
	private uint authTicketLength;

	/// <summary>
	/// Asks Steam for a sign-in ticket; when it arrives, steamTicketString holds it as the hex
	/// string the game server reads and the account login (BASManager.LoginSteam) starts with it.
	/// </summary>
	public virtual void GetAuthSesstionTicketResponse()
	{
		if (!SteamManager.Initialized)
			return;
		if (authTicketCallback == null)
			authTicketCallback = Callback<GetAuthSessionTicketResponse_t>.Create(OnAuthSessionTicket);
		authTicket = new byte[1024];
		SteamUser.GetAuthSessionTicket(authTicket, authTicket.Length, out authTicketLength);
	}

	private void OnAuthSessionTicket(GetAuthSessionTicketResponse_t response)
	{
		if (response.m_eResult != EResult.k_EResultOK || authTicket == null)
		{
			Debug.Log("Steam ticket failed: " + response.m_eResult);
			return;
		}
		steamTicketString = TicketToHex(authTicket, authTicketLength);
		StartCoroutine(BASManager.instance.LoginSteam(steamTicketString));
	}

	// Uppercase hex of the ticket's first length bytes.
	public static string TicketToHex(byte[] ticket, uint length)
	{
		StringBuilder sb = new StringBuilder((int)length * 2);
		for (int i = 0; i < length && i < ticket.Length; i++)
			sb.Append(ticket[i].ToString("X2"));
		return sb.ToString();
	}

	public virtual void SteamTriggerFirstTimeDrop()
	{
		SteamInventoryResult_t result;
		if (SteamManager.Initialized)
			SteamInventory.TriggerItemDrop(out result, new SteamItemDef_t(firstTimeDropListID));
	}

	public virtual void SteamTriggerNormalDrop()
	{
		SteamInventoryResult_t result;
		if (SteamManager.Initialized)
			SteamInventory.TriggerItemDrop(out result, new SteamItemDef_t(normalDropListID));
	}

	public virtual void SetAchievement(string name)
	{
		if (SteamManager.Initialized)
		{
			SteamUserStats.SetAchievement(name);
			SteamUserStats.StoreStats();
		}
		else if (!pendingAchievements.Contains(name))
			pendingAchievements.Add(name);
	}

	// Sets the achievements reached while Steam was not running.
	public virtual void SetAchievementsFromList()
	{
		if (!SteamManager.Initialized || pendingAchievements.Count == 0)
			return;
		foreach (string name in pendingAchievements)
			SteamUserStats.SetAchievement(name);
		pendingAchievements.Clear();
		SteamUserStats.StoreStats();
	}

	private void OpenSteamPage(string url)
	{
		if (SteamManager.Initialized)
			SteamFriends.ActivateGameOverlayToWebPage(url);
		else
			Application.OpenURL(url);
	}

	public virtual void OpenSteamBallStore()
	{
		if (SteamManager.Initialized)
			SteamFriends.ActivateGameOverlayToStore(SteamUtils.GetAppID(), EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
		else
			OpenSteamPage(steamStoreUrl);
	}

	public virtual void OpenSteamBallStoreMainItems()
	{
		OpenSteamPage(steamStoreUrl + SteamUtils.GetAppID().m_AppId + "/browse/?filter=main");
	}

	public virtual void OpenSteamBallStoreItemID(int itemID)
	{
		OpenSteamPage(steamStoreUrl + SteamUtils.GetAppID().m_AppId + "/detail/" + itemID + "/");
	}

	public virtual void OpenSteamBallMarket()
	{
		OpenSteamPage(steamMarketUrl + SteamUtils.GetAppID().m_AppId);
	}

	public virtual void OpenSteamBallMarketBoxSearch()
	{
		OpenSteamPage(steamMarketUrl + SteamUtils.GetAppID().m_AppId + "&q=box");
	}

	public virtual void OpenSteamBallInventory()
	{
		OpenSteamPage(steamInventoryUrl + "#" + SteamUtils.GetAppID().m_AppId);
	}
}
