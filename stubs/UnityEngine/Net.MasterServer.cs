// Stand-in for Unity's legacy networking: MasterServer, speaking plain HTTP to the game server stand-in at GAME_SERVER.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class MasterServer
	{
		static string address = "127.0.0.1";
		static int serverPort = 23466;
		static readonly object sync = new object();
		static HostData[] hosts = new HostData[0];
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static string regType, regName, regComment;
		static int regGeneration;

		public static bool dedicatedServer;
		public static int updateRate = 60;

		// what the game writes is held; GAME_SERVER's address is used when it is set
		public static string ipAddress
		{
			get { return GameServer()?.host ?? address; }
			set { address = value ?? ""; }
		}
		public static int port
		{
			get { return GameServer()?.port ?? serverPort; }
			set { serverPort = value; }
		}

		// GAME_SERVER (host:port), or null when unset
		internal static (string host, int port)? GameServer()
		{
			string gs = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrWhiteSpace(gs)) return null;
			gs = gs.Trim();
			if (gs.StartsWith("http://")) gs = gs.Substring(7);
			gs = gs.TrimEnd('/');
			int colon = gs.LastIndexOf(':');
			if (colon > 0 && int.TryParse(gs.Substring(colon + 1), out int p)) return (gs.Substring(0, colon), p);
			return (gs, 80);
		}
		internal static int ServerPort() => GameServer()?.port ?? NetHub.listenPort;

		static string Url(string path, params string[] query)
		{
			var gs = GameServer().Value;
			var s = new System.Text.StringBuilder("http://" + gs.host + ":" + gs.port + path);
			for (int i = 0; i + 1 < query.Length; i += 2)
				s.Append(i == 0 ? '?' : '&').Append(query[i]).Append('=').Append(Uri.EscapeDataString(query[i + 1] ?? ""));
			return s.ToString();
		}

		static string Get(string url) => http.GetStringAsync(url).GetAwaiter().GetResult();

		static void Failed(Exception e)
		{
			Debug.LogWarning("Master server: " + e.Message);
			NetHub.Post(() => EngineLoop.Broadcast("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed));
		}

		// registers this server, then keeps re-registering it (with its player count) while it runs
		public static void RegisterHost(string gameTypeName, string gameName) { RegisterHost(gameTypeName, gameName, ""); }
		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			if (!Network.isServer)
			{
				Debug.LogError("It's not possible to register a host until it is running as a server.");
				EngineLoop.Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationFailedNoServer);
				return;
			}
			if (string.IsNullOrEmpty(gameTypeName)) { EngineLoop.Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationFailedGameType); return; }
			if (string.IsNullOrEmpty(gameName)) { EngineLoop.Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationFailedGameName); return; }
			// With GAME_SERVER unset this stub registers nothing and raises no event, where Unity
			// would contact the master server at ipAddress and port.
			if (GameServer() == null) return;
			int gen;
			lock (sync)
			{
				regType = gameTypeName;
				regName = gameName;
				regComment = comment ?? "";
				gen = ++regGeneration;
			}
			string[] query = RegisterQuery();
			var t = new Thread(() => RegisterLoop(gen, query)) { IsBackground = true, Name = "master-server" };
			t.Start();
		}

		// read on the main thread: the values the master server lists
		static string[] RegisterQuery()
		{
			bool dedicated = dedicatedServer;
			int players = NetHub.conns.Count + (dedicated ? 0 : 1);
			int limit = Network.maxConnections + (dedicated ? 0 : 1);
			return new[] { "gameType", regType, "name", regName, "comment", regComment, "ip", "", "port", NetHub.listenPort.ToString(),
				"players", players.ToString(), "limit", limit.ToString(), "password", string.IsNullOrEmpty(Network.incomingPassword) ? "0" : "1",
				"guid", Network.player.guid, "dedicated", dedicated ? "1" : "0" };
		}

		// the registration's current values, refreshed by the main thread while it runs frames
		static volatile string[] snapshot;
		internal static void Refresh()
		{
			lock (sync) if (regType == null) return;
			if (Network.isServer) snapshot = RegisterQuery();
		}

		static void RegisterLoop(int gen, string[] query)
		{
			bool announced = false;
			snapshot = query;
			while (true)
			{
				lock (sync) if (gen != regGeneration) return;
				try
				{
					string body = Get(Url("/master/register", snapshot)).Trim();
					if (body == "OK" && !announced) NetHub.Post(() => EngineLoop.Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
					announced |= body == "OK";
				}
				catch (Exception e) { Failed(e); }
				// updateRate is never read here: the host is re-registered every 15 seconds, where
				// Unity's updateRate sets the minimum interval between host updates.
				Thread.Sleep(15000);
			}
		}

		internal static void StopRegistering()
		{
			string guid = Network.player.guid;
			bool was;
			lock (sync) { was = regType != null; regType = null; regGeneration++; }
			if (was && GameServer() != null)
				Task.Run(() => { try { Get(Url("/master/unregister", "guid", guid)); } catch (Exception) { } });
		}

		public static void UnregisterHost() { StopRegistering(); }

		// asks for the hosts of a game type in the background; HostListReceived follows
		public static void RequestHostList(string gameTypeName)
		{
			// With GAME_SERVER unset this stub requests nothing, so no HostListReceived or failure
			// event follows, where Unity would ask the master server at ipAddress and port.
			if (GameServer() == null) return;
			string url = Url("/master/list", "gameType", gameTypeName ?? "");
			Task.Run(() =>
			{
				try
				{
					var list = new List<HostData>();
					foreach (string line in Get(url).Split('\n'))
					{
						string[] f = line.TrimEnd('\r').Split('\t');
						if (f.Length < 10) continue;
						int.TryParse(f[2], out int hp);
						int.TryParse(f[5], out int players);
						int.TryParse(f[6], out int limit);
						list.Add(new HostData
						{
							guid = f[0], ip = new[] { f[1] }, port = hp, gameName = f[3], comment = f[4],
							connectedPlayers = players, playerLimit = limit, passwordProtected = f[7] == "1", gameType = f[8]
						});
					}
					lock (sync) hosts = list.ToArray();
					NetHub.Post(() => EngineLoop.Broadcast("OnMasterServerEvent", MasterServerEvent.HostListReceived));
				}
				catch (Exception e) { Failed(e); }
			});
		}

		public static HostData[] PollHostList()
		{
			lock (sync) return (HostData[])hosts.Clone();
		}

		public static void ClearHostList()
		{
			lock (sync) hosts = new HostData[0];
		}
	}
}
