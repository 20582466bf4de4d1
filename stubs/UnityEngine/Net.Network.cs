// Stand-in for Unity's legacy networking: the Network class (server, client, players, groups, settings).
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
	public static class Network
	{
		static string natIP = "", testerIP = "", proxyAddress = "";

		public static string incomingPassword = "";
		public static int maxConnections;
		public static bool isMessageQueueRunning = true;
		public static float sendRate = 15f;
		public static int minimumAllocatableViewIDs = 100;
		public static NetworkLogLevel logLevel = NetworkLogLevel.Off;
		public static int natFacilitatorPort = 50005;
		public static int connectionTesterPort = 10737;
		public static bool useProxy;
		public static int proxyPort;
		public static string proxyPassword = "";
		internal static int levelPrefix;

		// outside addresses the game writes are held, but GAME_SERVER's host is used when it is set
		public static string natFacilitatorIP
		{
			get { return MasterServer.GameServer()?.host ?? natIP; }
			set { natIP = value ?? ""; }
		}
		public static string connectionTesterIP
		{
			get { return MasterServer.GameServer()?.host ?? testerIP; }
			set { testerIP = value ?? ""; }
		}
		public static string proxyIP
		{
			get { return proxyAddress; }
			set { proxyAddress = value ?? ""; }
		}

		public static NetworkPeerType peerType => NetHub.peerType;
		public static bool isServer => NetHub.peerType == NetworkPeerType.Server;
		public static bool isClient => NetHub.peerType == NetworkPeerType.Client;
		public static NetworkPlayer player => new NetworkPlayer(NetHub.myIndex);
		public static NetworkPlayer[] connections => NetHub.Connections();
		public static double time => NetHub.Now;

		/// <summary>
		/// useNat is ignored in this stub, so the server only listens on listenPort, where Unity
		/// would also enable NAT punchthrough.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			return NetHub.StartServer(connections, listenPort);
		}
		public static NetworkConnectionError InitializeServer(int connections, int listenPort) { return InitializeServer(connections, listenPort, false); }

		public static NetworkConnectionError Connect(string IP, int remotePort) { return Connect(IP, remotePort, ""); }
		public static NetworkConnectionError Connect(string IP, int remotePort, string password) { return NetHub.StartClient(IP, remotePort, password); }
		public static NetworkConnectionError Connect(string[] IPs, int remotePort) { return Connect(IPs, remotePort, ""); }
		public static NetworkConnectionError Connect(string[] IPs, int remotePort, string password)
		{
			if (IPs == null || IPs.Length == 0) return NetworkConnectionError.EmptyConnectTarget;
			return Connect(IPs[0], remotePort, password);
		}
		public static NetworkConnectionError Connect(HostData hostData) { return Connect(hostData, ""); }
		public static NetworkConnectionError Connect(HostData hostData, string password)
		{
			if (hostData == null) return NetworkConnectionError.EmptyConnectTarget;
			return Connect(hostData.ip, hostData.port, password);
		}
		// by guid: the host is looked up in the last host list
		public static NetworkConnectionError Connect(string GUID, string password)
		{
			// This stub connects straight to the address and port in the host list, where Unity
			// connects by GUID through NAT punchthrough via the facilitator; a GUID missing from
			// the last polled list gives NATTargetNotConnected.
			foreach (var h in MasterServer.PollHostList())
				if (h.guid == GUID) return Connect(h, password);
			return NetworkConnectionError.NATTargetNotConnected;
		}

		public static void Disconnect() { NetHub.Disconnect(); }
		/// <summary>
		/// The timeout is ignored in this stub and the disconnect happens at once, where Unity
		/// waits up to that many milliseconds for the disconnection notice to be sent.
		/// </summary>
		public static void Disconnect(int timeout) { NetHub.Disconnect(); }
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			NetHub.CloseConnection(target.index, sendDisconnectionNotification);
		}

		public static NetworkViewID AllocateViewID() { return NetHub.AllocateViewID(); }
		public static void SetLevelPrefix(int prefix) { levelPrefix = prefix; }

		public static void SetSendingEnabled(int group, bool enabled) { NetHub.SetSending(-1, group, enabled); }
		public static void SetSendingEnabled(NetworkPlayer player, int group, bool enabled) { NetHub.SetSending(player.index, group, enabled); }
		public static void SetReceivingEnabled(NetworkPlayer player, int group, bool enabled) { NetHub.SetReceiving(player.index, group, enabled); }

		// buffered RPCs (kept on the server, replayed to players that connect later)
		public static void RemoveRPCs(NetworkPlayer player) { NetHub.RemoveRpcs(b => b.sender == player.index); }
		public static void RemoveRPCs(NetworkPlayer player, int group) { NetHub.RemoveRpcs(b => b.sender == player.index && b.group == group); }
		public static void RemoveRPCs(NetworkViewID viewID) { NetHub.RemoveRpcs(b => b.view == viewID); }
		public static void RemoveRPCsInGroup(int group) { NetHub.RemoveRpcs(b => b.group == group); }

		// destroys the objects whose (enabled, active) views the player owns
		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
			foreach (var v in NetworkView.Live())
				if (v.isActiveAndEnabled && v.viewID.id != 0 && v.viewID.ownerIndex == playerID.index && v.viewID.id >= NetHub.AllocatedBase)
					Object.Destroy(v.gameObject);
		}
		public static void Destroy(NetworkViewID viewID)
		{
			var v = NetworkView.Find(viewID);
			if (v != null) Destroy(v.gameObject);
		}
		public static void Destroy(GameObject gameObject)
		{
			if (Object.IsNull(gameObject)) return;
			var v = gameObject.GetComponent<NetworkView>();
			if (v != null) RemoveRPCs(v.viewID);
			Object.Destroy(gameObject);
		}

		public static int GetLastPing(NetworkPlayer player) { return NetHub.LastPing(player.index); }
		public static int GetAveragePing(NetworkPlayer player) { return NetHub.AveragePing(player.index); }

		// true when one of this machine's interfaces has a public IPv4 address
		public static bool HavePublicAddress()
		{
			try
			{
				foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (ni.OperationalStatus != OperationalStatus.Up) continue;
					foreach (var ua in ni.GetIPProperties().UnicastAddresses)
					{
						var a = ua.Address;
						if (a.AddressFamily != AddressFamily.InterNetwork || IPAddress.IsLoopback(a)) continue;
						byte[] b = a.GetAddressBytes();
						bool priv = b[0] == 10 || (b[0] == 172 && b[1] >= 16 && b[1] < 32) || (b[0] == 192 && b[1] == 168)
							|| (b[0] == 169 && b[1] == 254) || (b[0] == 100 && b[1] >= 64 && b[1] < 128);
						if (!priv) return true;
					}
				}
			}
			catch (Exception) { }
			return false;
		}

		// no connection tester is reachable: the answer comes from this machine's own addresses
		public static ConnectionTesterStatus TestConnection() { return TestConnection(false); }
		/// <summary>
		/// forceTest is ignored and the answer is final on the first call, where Unity tests
		/// against the connection tester and returns Undetermined until the test ends.
		/// </summary>
		public static ConnectionTesterStatus TestConnection(bool forceTest)
		{
			return HavePublicAddress() ? ConnectionTesterStatus.PublicIPIsConnectable : ConnectionTesterStatus.PrivateIPNoNATPunchthrough;
		}
		public static ConnectionTesterStatus TestConnectionNAT() { return TestConnection(false); }
		public static ConnectionTesterStatus TestConnectionNAT(bool forceTest) { return TestConnection(forceTest); }
	}
}
