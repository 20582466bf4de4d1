// Stand-in for Unity's legacy networking: the TCP transport behind Network and NetworkView.
// Sockets are read on background threads into a queue; the queue is handled on the main thread
// from EngineLoop.FrameStartHook while Network.isMessageQueueRunning is set.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
	internal static class NetHub
	{
		internal const int AllocatedBase = 1 << 20;

		// message kinds (Closed and Failed never travel: the reader threads make them)
		const byte Closed = 0, Hello = 1, Welcome = 2, Refuse = 3, Rpc = 4, State = 5, Bye = 6, PingMsg = 7, PongMsg = 8, Failed = 9;
		// routes of an RPC sent to the server
		internal const byte ToReceiver = 0, ToOthers = 1, ToOthersBuffered = 2, ToPlayer = 3;

		internal struct PeerInfo { public string ip; public int port; public string guid; }

		internal sealed class Conn
		{
			public TcpClient client;
			public NetworkStream stream;
			public int session;
			public int player = -1;
			public bool gone, byeReceived;
			public int lastPing = -1;
			public float avgPing = -1f;

			public void Send(byte[] frame)
			{
				try { lock (this) stream.Write(frame, 0, frame.Length); }
				catch (Exception) { }
			}
			// ends the sending side; the reader closes the socket when the peer has closed too
			public void Close()
			{
				gone = true;
				try { client.Client.Shutdown(SocketShutdown.Send); } catch (Exception) { }
			}
		}

		struct Item { public Conn conn; public byte kind; public byte[] data; public int session; }

		sealed class BufferedRpc { public NetworkViewID view; public int group; public int sender; public byte[] frame; }

		static readonly object sync = new object();
		internal static NetworkPeerType peerType = NetworkPeerType.Disconnected;
		internal static int myIndex = -1;
		internal static string myGuid = "";
		internal static int listenPort;
		static int session;
		static TcpListener listener;
		static int nextPlayer = 1, acceptedCount, nextViewID;
		static Conn serverConn;
		static string connectPassword;
		internal static readonly List<Conn> conns = new List<Conn>();
		static readonly Dictionary<int, PeerInfo> peers = new Dictionary<int, PeerInfo>();
		static readonly ConcurrentQueue<Item> inbox = new ConcurrentQueue<Item>();
		static readonly ConcurrentQueue<Action> local = new ConcurrentQueue<Action>();
		static readonly List<BufferedRpc> buffered = new List<BufferedRpc>();
		static readonly HashSet<(int, int)> sendOff = new HashSet<(int, int)>(), recvOff = new HashSet<(int, int)>();
		static double lastStateTime, lastPingTime;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register() { EngineLoop.FrameStartHook += Pump; }

		internal static double Now => Stopwatch.GetTimestamp() / (double)Stopwatch.Frequency;

		static string NewGuid() => ((ulong)System.Random.Shared.NextInt64(1, long.MaxValue)).ToString();

		// player table
		internal static PeerInfo PlayerInfo(int index)
		{
			lock (sync) return peers.TryGetValue(index, out var p) ? p : new PeerInfo { ip = "", guid = "" };
		}
		internal static int FindPlayer(string ip, int port)
		{
			lock (sync)
				foreach (var kv in peers)
					if (kv.Value.ip == ip && kv.Value.port == port) return kv.Key;
			return -1;
		}
		static string Address(EndPoint ep, out int port)
		{
			var ip = (IPEndPoint)ep;
			port = ip.Port;
			var a = ip.Address.IsIPv4MappedToIPv6 ? ip.Address.MapToIPv4() : ip.Address;
			return a.ToString();
		}

		internal static Conn ConnOf(int player)
		{
			foreach (var c in conns) if (c.player == player) return c;
			return null;
		}
		internal static NetworkPlayer[] Connections()
		{
			var r = new NetworkPlayer[conns.Count];
			for (int i = 0; i < r.Length; i++) r[i] = new NetworkPlayer(conns[i].player);
			return r;
		}

		// frames: int32 length, then the kind byte and the body
		static byte[] Frame(byte kind, Action<BinaryWriter> body)
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			w.Write(0);
			w.Write(kind);
			body?.Invoke(w);
			w.Flush();
			var b = ms.ToArray();
			BitConverter.TryWriteBytes(b.AsSpan(0, 4), b.Length - 4);
			return b;
		}

		static bool ReadFully(Stream s, byte[] b)
		{
			int got = 0;
			while (got < b.Length)
			{
				int n = s.Read(b, got, b.Length - got);
				if (n <= 0) return false;
				got += n;
			}
			return true;
		}

		static void StartReader(Conn c, bool isServerSide)
		{
			var t = new Thread(() => ReadLoop(c, isServerSide)) { IsBackground = true, Name = "net-reader" };
			t.Start();
		}

		static void ReadLoop(Conn c, bool isServerSide)
		{
			var head = new byte[4];
			try
			{
				while (true)
				{
					if (!ReadFully(c.stream, head)) break;
					int len = BitConverter.ToInt32(head, 0);
					if (len < 1 || len > 64 << 20) break;
					var data = new byte[len];
					if (!ReadFully(c.stream, data)) break;
					byte kind = data[0];
					if (kind == PingMsg)
					{
						long t = BitConverter.ToInt64(data, 1);
						c.Send(Frame(PongMsg, w => w.Write(t)));
						continue;
					}
					if (kind == PongMsg)
					{
						long t = BitConverter.ToInt64(data, 1);
						int ms = (int)((Stopwatch.GetTimestamp() - t) * 1000 / Stopwatch.Frequency);
						c.lastPing = ms;
						c.avgPing = c.avgPing < 0 ? ms : c.avgPing * 0.8f + ms * 0.2f;
						continue;
					}
					if (isServerSide && kind == Hello)
					{
						if (!Admit(c, data)) return;
						continue;
					}
					inbox.Enqueue(new Item { conn = c, kind = kind, data = data, session = c.session });
					if (kind == Refuse) return;
				}
			}
			catch (Exception) { }
			finally { try { c.client.Close(); } catch (Exception) { } }
			inbox.Enqueue(new Item { conn = c, kind = Closed, session = c.session });
		}

		// server side, on the reader thread: password and room checks, then the player's index
		static bool Admit(Conn c, byte[] data)
		{
			var r = new BinaryReader(new MemoryStream(data, 1, data.Length - 1));
			string password = r.ReadString();
			string guid = r.ReadString();
			lock (sync)
			{
				NetworkConnectionError error = NetworkConnectionError.NoError;
				string wanted = Network.incomingPassword ?? "";
				if (c.session != session) error = NetworkConnectionError.ConnectionFailed;
				else if (wanted != "" && password != wanted) error = NetworkConnectionError.InvalidPassword;
				else if (acceptedCount >= Network.maxConnections) error = NetworkConnectionError.TooManyConnectedPlayers;
				if (error != NetworkConnectionError.NoError)
				{
					c.Send(Frame(Refuse, w => w.Write((int)error)));
					c.Close();
					return false;
				}
				c.player = nextPlayer++;
				acceptedCount++;
				string ip = Address(c.client.Client.RemoteEndPoint, out int port);
				peers[c.player] = new PeerInfo { ip = ip, port = port, guid = guid };
				int player = c.player;
				c.Send(Frame(Welcome, w => { w.Write(player); w.Write(myGuid); }));
			}
			inbox.Enqueue(new Item { conn = c, kind = Hello, session = c.session });
			return true;
		}

		// server start
		internal static NetworkConnectionError StartServer(int connections, int port)
		{
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			TcpListener l;
			try
			{
				l = TcpListener.Create(port);
				l.Start();
			}
			catch (Exception e)
			{
				Debug.LogError("Failed to initialize network interface. Is the listen port already in use? " + e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			lock (sync)
			{
				session++;
				listener = l;
				listenPort = ((IPEndPoint)l.LocalEndpoint).Port;
				peerType = NetworkPeerType.Server;
				myIndex = 0;
				myGuid = NewGuid();
				nextPlayer = 1;
				acceptedCount = 0;
				Network.maxConnections = connections;
				peers.Clear();
				peers[0] = new PeerInfo { ip = "127.0.0.1", port = listenPort, guid = myGuid };
			}
			int s = session;
			var t = new Thread(() =>
			{
				while (true)
				{
					TcpClient client;
					try { client = l.AcceptTcpClient(); }
					catch (Exception) { return; }
					client.NoDelay = true;
					var c = new Conn { client = client, stream = client.GetStream(), session = s };
					StartReader(c, true);
				}
			}) { IsBackground = true, Name = "net-accept" };
			t.Start();
			local.Enqueue(() => EngineLoop.Broadcast("OnServerInitialized"));
			return NetworkConnectionError.NoError;
		}

		// client start: connects in the background, then says hello with the password
		internal static NetworkConnectionError StartClient(string host, int port, string password)
		{
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			if (string.IsNullOrEmpty(host)) return NetworkConnectionError.EmptyConnectTarget;
			int s;
			lock (sync)
			{
				session++;
				s = session;
				peerType = NetworkPeerType.Connecting;
				myIndex = -1;
				myGuid = NewGuid();
				connectPassword = password ?? "";
				peers.Clear();
			}
			string guid = myGuid;
			var t = new Thread(() =>
			{
				try
				{
					// NET_LOCAL_IP (e.g. 127.0.0.2): the loopback address this game connects from, so games
					// on one machine count as players on different addresses
					string local = Environment.GetEnvironmentVariable("NET_LOCAL_IP");
					var client = string.IsNullOrEmpty(local) ? new TcpClient() : new TcpClient(new IPEndPoint(IPAddress.Parse(local), 0));
					if (!client.ConnectAsync(host, port).Wait(5000)) throw new TimeoutException();
					client.NoDelay = true;
					var c = new Conn { client = client, stream = client.GetStream(), session = s, player = 0 };
					lock (sync)
					{
						if (s != session) { c.Close(); return; }
						serverConn = c;
					}
					StartReader(c, false);
					c.Send(Frame(Hello, w => { w.Write(password ?? ""); w.Write(guid); }));
				}
				catch (Exception)
				{
					inbox.Enqueue(new Item { kind = Failed, session = s, data = BitConverter.GetBytes((int)NetworkConnectionError.ConnectionFailed) });
				}
			}) { IsBackground = true, Name = "net-connect" };
			t.Start();
			return NetworkConnectionError.NoError;
		}

		static void Reset()
		{
			lock (sync)
			{
				session++;
				try { listener?.Stop(); } catch (Exception) { }
				listener = null;
				foreach (var c in conns) c.Close();
				serverConn?.Close();
				serverConn = null;
				conns.Clear();
				peers.Clear();
				buffered.Clear();
				sendOff.Clear();
				recvOff.Clear();
				acceptedCount = 0;
				peerType = NetworkPeerType.Disconnected;
				myIndex = -1;
			}
		}

		internal static void Disconnect()
		{
			var was = peerType;
			if (was == NetworkPeerType.Disconnected) return;
			var bye = Frame(Bye, null);
			foreach (var c in conns) c.Send(bye);
			if (was == NetworkPeerType.Server) MasterServer.StopRegistering();
			Reset();
			if (was != NetworkPeerType.Connecting)
				local.Enqueue(() => EngineLoop.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
		}

		internal static void CloseConnection(int player, bool notify)
		{
			if (peerType == NetworkPeerType.Client && player == 0) { Disconnect(); return; }
			if (peerType != NetworkPeerType.Server) return;
			var c = ConnOf(player);
			if (c == null) return;
			if (notify) c.Send(Frame(Bye, null));
			Drop(c, true);
		}

		// server side: a client is gone
		static void Drop(Conn c, bool deferred)
		{
			c.Close();
			if (!conns.Remove(c)) return;
			lock (sync) acceptedCount--;
			var p = new NetworkPlayer(c.player);
			if (deferred) local.Enqueue(() => EngineLoop.Broadcast("OnPlayerDisconnected", p));
			else EngineLoop.Broadcast("OnPlayerDisconnected", p);
		}

		// main thread: the frame's network work
		internal static void Pump()
		{
			while (local.TryDequeue(out var a))
			{
				try { a(); }
				catch (Exception e) { Debug.LogError(e.ToString()); }
			}
			while (Network.isMessageQueueRunning && inbox.TryDequeue(out var item))
			{
				if (item.session != session) continue;
				try { Handle(item); }
				catch (Exception e) { Debug.LogError(e.ToString()); }
			}
			if (peerType == NetworkPeerType.Server || peerType == NetworkPeerType.Client)
			{
				double now = Now;
				if (now - lastPingTime >= 1.0)
				{
					lastPingTime = now;
					var f = Frame(PingMsg, w => w.Write(Stopwatch.GetTimestamp()));
					foreach (var c in conns) c.Send(f);
					MasterServer.Refresh();
				}
				float rate = Network.sendRate > 0.01f ? Network.sendRate : 0.01f;
				if (now - lastStateTime >= 1.0 / rate)
				{
					lastStateTime = now;
					SendStates();
				}
			}
		}

		static void Handle(Item item)
		{
			var c = item.conn;
			switch (item.kind)
			{
				case Hello:
					// server: the client was admitted
					if (c.gone) return;
					conns.Add(c);
					NetworkView.ResetDeltas();
					foreach (var b in buffered.ToArray())
						if (b.sender != c.player && SendingEnabled(c.player, b.group)) c.Send(b.frame);
					EngineLoop.Broadcast("OnPlayerConnected", new NetworkPlayer(c.player));
					break;
				case Welcome:
				{
					var r = Body(item.data);
					myIndex = r.ReadInt32();
					string serverGuid = r.ReadString();
					string sip = Address(c.client.Client.RemoteEndPoint, out int sport);
					string lip = Address(c.client.Client.LocalEndPoint, out int lport);
					lock (sync)
					{
						peers[0] = new PeerInfo { ip = sip, port = sport, guid = serverGuid };
						peers[myIndex] = new PeerInfo { ip = lip, port = lport, guid = myGuid };
					}
					conns.Clear();
					conns.Add(c);
					peerType = NetworkPeerType.Client;
					EngineLoop.Broadcast("OnConnectedToServer");
					break;
				}
				case Refuse:
				case Failed:
				{
					var error = (NetworkConnectionError)BitConverter.ToInt32(item.data, item.kind == Refuse ? 1 : 0);
					Reset();
					EngineLoop.Broadcast("OnFailedToConnect", error);
					break;
				}
				case Bye:
					c.byeReceived = true;
					Lost(c);
					break;
				case Closed:
					Lost(c);
					break;
				case Rpc:
					if (!c.gone) ReceiveRpc(c, item.data);
					break;
				case State:
					if (!c.gone) ReceiveState(c, item.data);
					break;
			}
		}

		static BinaryReader Body(byte[] data) => new BinaryReader(new MemoryStream(data, 1, data.Length - 1));

		static void Lost(Conn c)
		{
			if (peerType == NetworkPeerType.Server) { Drop(c, false); return; }
			if (c != serverConn) return;
			bool connecting = peerType == NetworkPeerType.Connecting;
			bool bye = c.byeReceived;
			Reset();
			if (connecting) EngineLoop.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			else EngineLoop.Broadcast("OnDisconnectedFromServer", bye ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
		}

		// groups switched off by SetSendingEnabled / SetReceivingEnabled (player -1: everyone)
		internal static void SetSending(int player, int group, bool enabled)
		{
			if (enabled) sendOff.Remove((player, group)); else sendOff.Add((player, group));
		}
		internal static void SetReceiving(int player, int group, bool enabled)
		{
			if (enabled) recvOff.Remove((player, group)); else recvOff.Add((player, group));
		}
		static bool SendingEnabled(int player, int group) => !sendOff.Contains((-1, group)) && !sendOff.Contains((player, group));
		static bool ReceivingEnabled(int player, int group) => !recvOff.Contains((-1, group)) && !recvOff.Contains((player, group));

		internal static NetworkViewID AllocateViewID() => new NetworkViewID(AllocatedBase + ++nextViewID, myIndex);

		// RPC: viewID, name, sender, timestamp, route, target, group, arguments
		static byte[] RpcFrame(NetworkViewID id, string name, int sender, double time, byte route, int target, int group, byte[] args)
		{
			return Frame(Rpc, w =>
			{
				w.Write(id.id); w.Write(id.ownerIndex); w.Write(name); w.Write(sender); w.Write(time);
				w.Write(route); w.Write(target); w.Write(group); w.Write(args.Length); w.Write(args);
			});
		}

		internal static void SendRpc(NetworkView view, string name, RPCMode? mode, int target, object[] args)
		{
			var id = view.viewID;
			if (id.id == 0) { Debug.LogError("Can't send RPC function since the NetworkView's viewID is unassigned: " + name); return; }
			byte[] blob = NetArgs.Write(args);
			if (blob == null) return;
			double time = Network.time;
			int group = view.group;
			var info = new NetworkMessageInfo { m_Sender = new NetworkPlayer(myIndex), m_TimeStamp = time, m_View = view };
			if (peerType != NetworkPeerType.Server && peerType != NetworkPeerType.Client)
			{
				Debug.LogError("Can't send RPC function since no connection was started: " + name);
				return;
			}
			if (mode == null)
			{
				if (target == myIndex) { view.InvokeRpc(name, NetArgs.Read(blob), info); return; }
				if (peerType == NetworkPeerType.Server)
				{
					var c = ConnOf(target);
					if (c != null && SendingEnabled(target, group)) c.Send(RpcFrame(id, name, 0, time, ToReceiver, target, group, blob));
				}
				else if (SendingEnabled(0, group)) serverConn?.Send(RpcFrame(id, name, myIndex, time, target == 0 ? ToReceiver : ToPlayer, target, group, blob));
				return;
			}
			var m = mode.Value;
			bool toSelf = m == RPCMode.All || m == RPCMode.AllBuffered || (m == RPCMode.Server && peerType == NetworkPeerType.Server);
			bool isBuffered = m == RPCMode.AllBuffered || m == RPCMode.OthersBuffered;
			if (toSelf) view.InvokeRpc(name, NetArgs.Read(blob), info);
			if (peerType == NetworkPeerType.Server)
			{
				if (m == RPCMode.Server) return;
				var f = RpcFrame(id, name, 0, time, ToReceiver, 0, group, blob);
				foreach (var c in conns) if (SendingEnabled(c.player, group)) c.Send(f);
				if (isBuffered) buffered.Add(new BufferedRpc { view = id, group = group, sender = 0, frame = f });
			}
			else if (SendingEnabled(0, group))
			{
				byte route = m == RPCMode.Server ? ToReceiver : isBuffered ? ToOthersBuffered : ToOthers;
				serverConn?.Send(RpcFrame(id, name, myIndex, time, route, 0, group, blob));
			}
		}

		static void ReceiveRpc(Conn c, byte[] data)
		{
			var r = Body(data);
			var id = new NetworkViewID(r.ReadInt32(), r.ReadInt32());
			string name = r.ReadString();
			int sender = r.ReadInt32();
			double time = r.ReadDouble();
			byte route = r.ReadByte();
			int target = r.ReadInt32();
			int group = r.ReadInt32();
			byte[] blob = r.ReadBytes(r.ReadInt32());
			if (peerType == NetworkPeerType.Server)
			{
				sender = c.player;
				if (!ReceivingEnabled(sender, group)) return;
				if (route == ToPlayer && target != 0)
				{
					var to = ConnOf(target);
					if (to != null && SendingEnabled(target, group)) to.Send(RpcFrame(id, name, sender, time, ToReceiver, target, group, blob));
					return;
				}
				if (route == ToOthers || route == ToOthersBuffered)
				{
					var f = RpcFrame(id, name, sender, time, ToReceiver, 0, group, blob);
					foreach (var o in conns) if (o != c && SendingEnabled(o.player, group)) o.Send(f);
					if (route == ToOthersBuffered) buffered.Add(new BufferedRpc { view = id, group = group, sender = sender, frame = f });
				}
			}
			else if (!ReceivingEnabled(sender, group)) return;
			var view = NetworkView.Find(id);
			if (view == null) { Debug.LogWarning("Could not find target for RPC '" + name + "': view " + id + " does not exist"); return; }
			var info = new NetworkMessageInfo { m_Sender = new NetworkPlayer(sender), m_TimeStamp = time, m_View = view };
			view.InvokeRpc(name, NetArgs.Read(blob), info);
		}

		internal static void RemoveRpcs(Predicate<(NetworkViewID view, int group, int sender)> match)
		{
			buffered.RemoveAll(b => match((b.view, b.group, b.sender)));
		}

		// state synchronization: owners write, the others read
		static void SendStates()
		{
			double time = Network.time;
			foreach (var view in NetworkView.Live())
			{
				var id = view.viewID;
				// Every state frame rides the same TCP connection as RPCs, so unlike Unity's
				// Unreliable mode over UDP no update is dropped, whichever synchronization mode
				// the view uses.
				if (id.id == 0 || id.ownerIndex != myIndex || view.stateSynchronization == NetworkStateSynchronization.Off) continue;
				if (!view.isActiveAndEnabled) continue;
				var stream = new BitStream();
				var info = new NetworkMessageInfo { m_Sender = new NetworkPlayer(myIndex), m_TimeStamp = time, m_View = view };
				if (!view.Serialize(stream, info)) continue;
				byte[] bytes = stream.ToArray();
				if (bytes.Length == 0 || !view.Changed(bytes)) continue;
				int group = view.group;
				var f = Frame(State, w => { w.Write(id.id); w.Write(id.ownerIndex); w.Write(time); w.Write(bytes.Length); w.Write(bytes); });
				foreach (var c in conns)
					if (view.InScope(c.player) && SendingEnabled(c.player, group)) c.Send(f);
			}
		}

		static void ReceiveState(Conn c, byte[] data)
		{
			var r = Body(data);
			var id = new NetworkViewID(r.ReadInt32(), r.ReadInt32());
			double time = r.ReadDouble();
			byte[] bytes = r.ReadBytes(r.ReadInt32());
			int sender = peerType == NetworkPeerType.Server ? c.player : 0;
			var view = NetworkView.Find(id);
			if (view == null || !view.isActiveAndEnabled || id.ownerIndex == myIndex) return;
			if (view.stateSynchronization == NetworkStateSynchronization.Off || !ReceivingEnabled(sender, view.group)) return;
			var info = new NetworkMessageInfo { m_Sender = new NetworkPlayer(sender), m_TimeStamp = time, m_View = view };
			view.Serialize(new BitStream(bytes), info);
		}

		internal static int LastPing(int player) => ConnOf(player)?.lastPing ?? -1;
		internal static int AveragePing(int player) { var c = ConnOf(player); return c == null ? -1 : (int)c.avgPing; }
		internal static void Post(Action a) { local.Enqueue(a); }
	}

	// RPC arguments: a count, then a type tag and the value for each
	internal static class NetArgs
	{
		/// <summary>
		/// Accepts more argument types than Unity's legacy RPC, which takes int, float, string,
		/// NetworkPlayer, NetworkViewID, Vector3 and Quaternion (plus byte arrays); an enum here
		/// goes out under the int tag, so the receiver gets a plain int rather than the enum type.
		/// </summary>
		internal static byte[] Write(object[] args)
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			args ??= new object[0];
			w.Write(args.Length);
			foreach (var a in args)
			{
				switch (a)
				{
					case null: w.Write((byte)0); break;
					case int v: w.Write((byte)1); w.Write(v); break;
					case float v: w.Write((byte)2); w.Write(v); break;
					case string v: w.Write((byte)3); w.Write(v); break;
					case bool v: w.Write((byte)4); w.Write(v); break;
					case byte[] v: w.Write((byte)5); w.Write(v.Length); w.Write(v); break;
					case char v: w.Write((byte)6); w.Write((ushort)v); break;
					case short v: w.Write((byte)7); w.Write(v); break;
					case long v: w.Write((byte)8); w.Write(v); break;
					case double v: w.Write((byte)9); w.Write(v); break;
					case Vector3 v: w.Write((byte)10); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
					case Quaternion v: w.Write((byte)11); w.Write(v.x); w.Write(v.y); w.Write(v.z); w.Write(v.w); break;
					case Color v: w.Write((byte)12); w.Write(v.r); w.Write(v.g); w.Write(v.b); w.Write(v.a); break;
					case NetworkPlayer v: w.Write((byte)13); w.Write(v.index); break;
					case NetworkViewID v: w.Write((byte)14); w.Write(v.id); w.Write(v.ownerIndex); break;
					case byte v: w.Write((byte)15); w.Write(v); break;
					case Vector2 v: w.Write((byte)16); w.Write(v.x); w.Write(v.y); break;
					case Enum v: w.Write((byte)1); w.Write(Convert.ToInt32(v)); break;
					default:
						Debug.LogError("RPC argument of type " + a.GetType().Name + " can't be sent");
						return null;
				}
			}
			w.Flush();
			return ms.ToArray();
		}

		internal static object[] Read(byte[] blob)
		{
			var r = new BinaryReader(new MemoryStream(blob));
			var args = new object[r.ReadInt32()];
			for (int i = 0; i < args.Length; i++)
			{
				switch (r.ReadByte())
				{
					case 1: args[i] = r.ReadInt32(); break;
					case 2: args[i] = r.ReadSingle(); break;
					case 3: args[i] = r.ReadString(); break;
					case 4: args[i] = r.ReadBoolean(); break;
					case 5: args[i] = r.ReadBytes(r.ReadInt32()); break;
					case 6: args[i] = (char)r.ReadUInt16(); break;
					case 7: args[i] = r.ReadInt16(); break;
					case 8: args[i] = r.ReadInt64(); break;
					case 9: args[i] = r.ReadDouble(); break;
					case 10: args[i] = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
					case 11: args[i] = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
					case 12: args[i] = new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
					case 13: args[i] = new NetworkPlayer(r.ReadInt32()); break;
					case 14: args[i] = new NetworkViewID(r.ReadInt32(), r.ReadInt32()); break;
					case 15: args[i] = r.ReadByte(); break;
					case 16: args[i] = new Vector2(r.ReadSingle(), r.ReadSingle()); break;
					default: args[i] = null; break;
				}
			}
			return args;
		}
	}
}
