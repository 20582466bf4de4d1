// Stand-in for the Steamworks.NET interfaces the game calls; Steam runs when STEAM_USER names a user id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Steamworks
{
	public static class SteamAPI
	{
		internal static bool initialized;

		// the signed-in user from the STEAM_USER setting, or null when Steam is not running
		internal static string User
		{
			get
			{
				string user = Environment.GetEnvironmentVariable("STEAM_USER");
				return string.IsNullOrEmpty(user) ? null : user;
			}
		}

		public static bool IsSteamRunning()
		{
			return User != null;
		}

		/// <summary>
		/// Always false in this stub; in Steamworks it returns true when the game was not started
		/// through Steam and Steam will relaunch it.
		/// </summary>
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
		{
			return false;
		}

		public static bool Init()
		{
			initialized = User != null && ulong.TryParse(User, out ulong _);
			return initialized;
		}

		public static void RunCallbacks()
		{
			CallbackQueue.RunAll();
		}

		public static void Shutdown()
		{
			initialized = false;
		}
	}

	public static class SteamUser
	{
		static uint lastTicket;
		static readonly HashSet<uint> openTickets = new HashSet<uint>();

		public static CSteamID GetSteamID()
		{
			if (SteamAPI.initialized && ulong.TryParse(SteamAPI.User, out ulong id))
				return new CSteamID(id);
			return CSteamID.Nil;
		}

		public static bool BLoggedOn()
		{
			return SteamAPI.initialized;
		}

		// the ticket is the ASCII of "ticket:" + user id; the response arrives on RunCallbacks
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0;
			if (!SteamAPI.initialized)
				return HAuthTicket.Invalid;
			byte[] bytes = Encoding.ASCII.GetBytes("ticket:" + SteamAPI.User);
			if (bytes.Length > cbMaxTicket || bytes.Length > pTicket.Length)
				return HAuthTicket.Invalid;
			System.Array.Copy(bytes, pTicket, bytes.Length);
			pcbTicket = (uint)bytes.Length;
			HAuthTicket handle = new HAuthTicket(++lastTicket);
			openTickets.Add(handle.m_HAuthTicket);
			CallbackQueue.Post(new GetAuthSessionTicketResponse_t { m_hAuthTicket = handle, m_eResult = EResult.k_EResultOK });
			return handle;
		}

		public static void CancelAuthTicket(HAuthTicket hAuthTicket)
		{
			openTickets.Remove(hAuthTicket.m_HAuthTicket);
		}
	}

	public static class SteamUtils
	{
		// the country of this machine's region setting; empty (unknown) when it names none
		public static string GetIPCountry()
		{
			try
			{
				string code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
				return code == "IV" ? string.Empty : code;
			}
			catch (ArgumentException)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Gives AppId_t.Invalid here; Steamworks returns the app id of the running game.
		/// </summary>
		public static AppId_t GetAppID()
		{
			return AppId_t.Invalid;
		}
	}

	// overlay pages are printed, not opened
	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			return SteamAPI.initialized ? SteamAPI.User : string.Empty;
		}

		public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag)
		{
			Console.WriteLine("Steam overlay: store page of app " + nAppID + " (" + eFlag + ")");
		}

		public static void ActivateGameOverlayToWebPage(string pchURL, EActivateGameOverlayToWebPageMode eMode = EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default)
		{
			Console.WriteLine("Steam overlay: " + pchURL);
		}
	}

	// achievements are only remembered in this process
	public static class SteamUserStats
	{
		static readonly HashSet<string> achieved = new HashSet<string>();

		/// <summary>
		/// No UserStatsReceived_t is posted here, unlike Steamworks, whose request ends with that
		/// callback.
		/// </summary>
		public static bool RequestCurrentStats()
		{
			return SteamAPI.initialized;
		}

		public static bool SetAchievement(string pchName)
		{
			if (!SteamAPI.initialized)
				return false;
			lock (achieved)
				achieved.Add(pchName);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			lock (achieved)
				pbAchieved = achieved.Contains(pchName);
			return SteamAPI.initialized;
		}

		/// <summary>
		/// Nothing is sent anywhere; Steamworks uploads the changed stats and achievements.
		/// </summary>
		public static bool StoreStats()
		{
			return SteamAPI.initialized;
		}
	}

	// item drops give nothing: every result holds no items
	public static class SteamInventory
	{
		static int lastResult;

		public static bool TriggerItemDrop(out SteamInventoryResult_t pResultHandle, SteamItemDef_t dropListDefinition)
		{
			if (!SteamAPI.initialized)
			{
				pResultHandle = SteamInventoryResult_t.Invalid;
				return false;
			}
			pResultHandle = new SteamInventoryResult_t(++lastResult);
			CallbackQueue.Post(new SteamInventoryResultReady_t { m_handle = pResultHandle, m_result = EResult.k_EResultOK });
			return true;
		}

		public static bool GetResultItems(SteamInventoryResult_t resultHandle, SteamItemDetails_t[] pOutItemsArray, ref uint punOutItemsArraySize)
		{
			punOutItemsArraySize = 0;
			return resultHandle.m_SteamInventoryResult > 0;
		}

		/// <summary>
		/// Does nothing here; Steamworks frees the result handle.
		/// </summary>
		public static void DestroyResult(SteamInventoryResult_t resultHandle)
		{
		}
	}
}
