// Stand-in for Unity's legacy networking: the small value types, enums and attributes.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute { }

	public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }

	public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }

	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

	public enum NetworkStateSynchronization { Off = 0, ReliableDeltaCompressed = 1, Unreliable = 2 }

	public enum NetworkLogLevel { Off = 0, Informational = 1, Full = 3 }

	public enum NetworkConnectionError
	{
		InternalDirectConnectFailed = -5, EmptyConnectTarget = -4, IncorrectParameters = -3,
		CreateSocketOrThreadFailure = -2, AlreadyConnectedToAnotherServer = -1, NoError = 0,
		ConnectionFailed = 15, TooManyConnectedPlayers = 18, RSAPublicKeyMismatch = 21,
		ConnectionBanned = 22, InvalidPassword = 23, NATTargetNotConnected = 69,
		NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
	}

	public enum ConnectionTesterStatus
	{
		Error = -2, Undetermined = -1, PrivateIPNoNATPunchthrough = 0, PrivateIPHasNATPunchthrough = 1,
		PublicIPIsConnectable = 2, PublicIPPortBlocked = 3, PublicIPNoServerStarted = 4,
		LimitedNATPunchthroughPortRestricted = 5, LimitedNATPunchthroughSymmetric = 6,
		NATpunchthroughFullCone = 7, NATpunchthroughAddressRestrictedCone = 8
	}

	public enum MasterServerEvent
	{
		RegistrationFailedGameName = 0, RegistrationFailedGameType = 1, RegistrationFailedNoServer = 2,
		RegistrationSucceeded = 3, HostListReceived = 4
	}

	// A peer: its index (0 is the server, -1 none); addresses come from the connection table.
	public struct NetworkPlayer : IEquatable<NetworkPlayer>
	{
		internal int index;

		internal NetworkPlayer(int index) { this.index = index; }

		public NetworkPlayer(string ip, int port)
		{
			index = NetHub.FindPlayer(ip, port);
		}

		public string ipAddress => NetHub.PlayerInfo(index).ip;
		public int port => NetHub.PlayerInfo(index).port;
		public string guid => NetHub.PlayerInfo(index).guid;
		public string externalIP => ipAddress;
		public int externalPort => port;

		public bool Equals(NetworkPlayer other) => index == other.index;
		public override bool Equals(object obj) => obj is NetworkPlayer p && p.index == index;
		public override int GetHashCode() => index;
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) => a.index == b.index;
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) => a.index != b.index;
		public override string ToString() => index.ToString();
	}

	// A view id: a number and the player who allocated it (scene views belong to the server).
	public struct NetworkViewID : IEquatable<NetworkViewID>
	{
		internal int id;
		internal int ownerIndex;

		internal NetworkViewID(int id, int ownerIndex) { this.id = id; this.ownerIndex = ownerIndex; }

		public static NetworkViewID unassigned => default(NetworkViewID);
		public bool isMine => id != 0 && ownerIndex == Network.player.index;
		public NetworkPlayer owner => new NetworkPlayer(ownerIndex);

		public bool Equals(NetworkViewID other) => id == other.id && ownerIndex == other.ownerIndex;
		public override bool Equals(object obj) => obj is NetworkViewID v && Equals(v);
		public override int GetHashCode() => id * 397 ^ ownerIndex;
		public static bool operator ==(NetworkViewID a, NetworkViewID b) => a.Equals(b);
		public static bool operator !=(NetworkViewID a, NetworkViewID b) => !a.Equals(b);
		public override string ToString() => id == 0 ? "Unassigned" : id < NetHub.AllocatedBase ? "SceneID: " + id : "AllocatedID: " + (id - NetHub.AllocatedBase) + " Owner: " + ownerIndex;
	}

	public struct NetworkMessageInfo
	{
		internal double m_TimeStamp;
		internal NetworkPlayer m_Sender;
		internal NetworkView m_View;

		public double timestamp => m_TimeStamp;
		public NetworkPlayer sender => m_Sender;
		public NetworkView networkView => m_View;
	}

	public sealed class HostData
	{
		public bool useNat;
		public string gameType = "";
		public string gameName = "";
		public int connectedPlayers;
		public int playerLimit;
		public string[] ip = new string[0];
		public int port;
		public bool passwordProtected;
		public string comment = "";
		public string guid = "";
	}

	// Times a TCP connect to the address (loopback only) or to GAME_SERVER's host.
	public sealed class Ping
	{
		volatile bool done;
		int ms = -1;

		/// <summary>
		/// Unity's Ping sends an ICMP echo to the given address; here a non-loopback address is
		/// never contacted, and time stays -1 when no host is known, the connect fails or it takes
		/// over two seconds.
		/// </summary>
		public Ping(string address)
		{
			ip = address;
			string host = null;
			int port = 0;
			if (System.Net.IPAddress.TryParse(address, out var a) && System.Net.IPAddress.IsLoopback(a))
			{
				host = address;
				port = MasterServer.ServerPort();
			}
			else if (MasterServer.GameServer() != null)
			{
				var gs = MasterServer.GameServer();
				host = gs.Value.host;
				port = gs.Value.port;
			}
			if (host == null || port <= 0) { done = true; return; }
			var h = host;
			var p = port;
			System.Threading.Tasks.Task.Run(() =>
			{
				var sw = System.Diagnostics.Stopwatch.StartNew();
				try
				{
					using var c = new System.Net.Sockets.TcpClient();
					if (c.ConnectAsync(h, p).Wait(2000)) ms = (int)sw.ElapsedMilliseconds;
				}
				catch (Exception) { }
				done = true;
			});
		}

		public string ip { get; private set; }
		public bool isDone => done;
		public int time => done ? ms : -1;

		/// <summary>
		/// Does nothing here, whereas Unity releases the ping.
		/// </summary>
		public void DestroyPing() { }
	}
}

// The newer networking namespaces: src/ only imports them, so one plain type each makes them exist.
namespace UnityEngine.Networking
{
	/// <summary>
	/// Holds only four of Unity's NetworkError members.
	/// </summary>
	public enum NetworkError { Ok = 0, WrongHost = 1, WrongConnection = 2, Timeout = 6 }
}

namespace UnityEngine.Networking.Types
{
	public enum NetworkID : ulong { Invalid = ulong.MaxValue }
}

namespace UnityEngine.Networking.Match
{
	public class MatchInfo
	{
		public string address = "";
		public int port;
	}
}

namespace UnityEngine.Networking.NetworkSystem
{
	/// <summary>
	/// A plain class here; Unity's StringMessage derives from MessageBase and serializes its value.
	/// </summary>
	public class StringMessage
	{
		public string value;
	}
}
