// Stand-in for the Steamworks.NET handle, id and callback types (Steam is not rebuilt).
using System;

namespace Steamworks
{
	/// <summary>
	/// Only three of the Steamworks result codes, with their Steamworks values; every other code is
	/// missing.
	/// </summary>
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultFail = 2,
		k_EResultNoConnection = 3,
	}

	public enum EOverlayToStoreFlag
	{
		k_EOverlayToStoreFlag_None = 0,
		k_EOverlayToStoreFlag_AddToCart = 1,
		k_EOverlayToStoreFlag_AddToCartAndShow = 2,
	}

	public enum EActivateGameOverlayToWebPageMode
	{
		k_EActivateGameOverlayToWebPageMode_Default = 0,
		k_EActivateGameOverlayToWebPageMode_Modal = 1,
	}

	public struct CSteamID : IEquatable<CSteamID>
	{
		public static readonly CSteamID Nil = new CSteamID();
		public ulong m_SteamID;

		public CSteamID(ulong ulSteamID)
		{
			m_SteamID = ulSteamID;
		}

		/// <summary>
		/// Only tests for a nonzero id; Steamworks also checks the account type, universe and
		/// instance bits.
		/// </summary>
		public bool IsValid()
		{
			return m_SteamID != 0;
		}

		/// <summary>
		/// Returns a plain uint, where Steamworks.NET returns an AccountID_t.
		/// </summary>
		public uint GetAccountID()
		{
			return (uint)(m_SteamID & 0xFFFFFFFFul);
		}

		public override string ToString()
		{
			return m_SteamID.ToString();
		}

		public bool Equals(CSteamID other) { return m_SteamID == other.m_SteamID; }
		public override bool Equals(object other) { return other is CSteamID id && Equals(id); }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
		public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
		public static bool operator !=(CSteamID a, CSteamID b) { return !(a == b); }
		public static explicit operator ulong(CSteamID id) { return id.m_SteamID; }
	}

	public struct AppId_t : IEquatable<AppId_t>
	{
		public static readonly AppId_t Invalid = new AppId_t(0);
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}

		public override string ToString() { return m_AppId.ToString(); }
		public bool Equals(AppId_t other) { return m_AppId == other.m_AppId; }
		public override bool Equals(object other) { return other is AppId_t a && Equals(a); }
		public override int GetHashCode() { return m_AppId.GetHashCode(); }
		public static bool operator ==(AppId_t a, AppId_t b) { return a.m_AppId == b.m_AppId; }
		public static bool operator !=(AppId_t a, AppId_t b) { return !(a == b); }
		public static explicit operator AppId_t(uint value) { return new AppId_t(value); }
		public static explicit operator uint(AppId_t id) { return id.m_AppId; }
	}

	public struct HAuthTicket : IEquatable<HAuthTicket>
	{
		public static readonly HAuthTicket Invalid = new HAuthTicket(0);
		public uint m_HAuthTicket;

		public HAuthTicket(uint value)
		{
			m_HAuthTicket = value;
		}

		public override string ToString() { return m_HAuthTicket.ToString(); }
		public bool Equals(HAuthTicket other) { return m_HAuthTicket == other.m_HAuthTicket; }
		public override bool Equals(object other) { return other is HAuthTicket h && Equals(h); }
		public override int GetHashCode() { return m_HAuthTicket.GetHashCode(); }
		public static bool operator ==(HAuthTicket a, HAuthTicket b) { return a.m_HAuthTicket == b.m_HAuthTicket; }
		public static bool operator !=(HAuthTicket a, HAuthTicket b) { return !(a == b); }
	}

	public struct SteamItemDef_t
	{
		public int m_SteamItemDef;

		public SteamItemDef_t(int value)
		{
			m_SteamItemDef = value;
		}

		public static explicit operator SteamItemDef_t(int value) { return new SteamItemDef_t(value); }
	}

	public struct SteamInventoryResult_t
	{
		public static readonly SteamInventoryResult_t Invalid = new SteamInventoryResult_t(-1);
		public int m_SteamInventoryResult;

		public SteamInventoryResult_t(int value)
		{
			m_SteamInventoryResult = value;
		}
	}

	public struct SteamItemDetails_t
	{
		public ulong m_itemId;
		public SteamItemDef_t m_iDefinition;
		public ushort m_unQuantity;
		public ushort m_unFlags;
	}

	// callback payloads
	public struct GetAuthSessionTicketResponse_t
	{
		public HAuthTicket m_hAuthTicket;
		public EResult m_eResult;
	}

	public struct MicroTxnAuthorizationResponse_t
	{
		public uint m_unAppID;
		public ulong m_ulOrderID;
		public byte m_bAuthorized;
	}

	public struct SteamInventoryResultReady_t
	{
		public SteamInventoryResult_t m_handle;
		public EResult m_result;
	}
}
