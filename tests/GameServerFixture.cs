using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

// The game server stand-in (stubs/GameServer), started once per test run inside the test process on a free
// loopback port, before any test runs (GAME_SERVER is read where the game sets its addresses); it ends with the run.
public static class GameServerFixture
{
	public const string AdminLogin = "testadmin"; // an account registered with this login is an admin
	public const string RankPass = "testrankpass"; // the dedicated servers' ranking password
	public static string Address { get; private set; }
	static Assembly server;

	[ModuleInitializer]
	internal static void Start()
	{
		if (server != null) return;
		// built beside the tests by the ProjectReference of Tests.csproj: stubs/GameServer/bin/<configuration>/<tfm>/
		DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
		string dll = Path.GetFullPath(Path.Combine(bin.FullName, "../../../../stubs/GameServer/bin", bin.Parent.Name, bin.Name, "GameServer.dll"));
		server = Assembly.LoadFrom(dll);
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		MethodInfo main = server.GetType("GameServer.Server").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
		string[] args = { "--port", port.ToString(), "--admin", AdminLogin, "--rankpass", RankPass };
		new Thread(() => main.Invoke(null, new object[] { args })) { IsBackground = true, Name = "GameServer" }.Start();
		Address = "127.0.0.1:" + port;
		Environment.SetEnvironmentVariable("GAME_SERVER", Address);
		// wait until it answers
		for (int i = 0; i < 100; i++) {
			try {
				using (TcpClient c = new TcpClient()) { c.Connect(IPAddress.Loopback, port); return; }
			}
			catch (SocketException) { Thread.Sleep(50); }
		}
	}

	static Type State => server.GetType("GameServer.State");

	// coins and items the account registered next with this login starts with (a test's own call; nothing sells coins)
	public static void Grant(string login, int coins, params int[] items)
	{
		((IDictionary)State.GetField("GrantCoins").GetValue(null))[login.ToLowerInvariant()] = coins;
		((IDictionary)State.GetField("GrantItems").GetValue(null))[login.ToLowerInvariant()] = items.ToList();
	}

	// a field of the stored account with this login (e.g. "ResetCode", the code the stand-in "mails"), null if none
	public static object Account(string login, string field)
	{
		foreach (object a in (IEnumerable)State.GetField("Accounts").GetValue(null))
			if ((string)a.GetType().GetField("Login").GetValue(a) == login.ToLowerInvariant())
				return a.GetType().GetField(field).GetValue(a);
		return null;
	}

	// the ranked games the stand-in opened (o=27), and how many of them were reported (o=25)
	public static (int opened, int reported) RankGames()
	{
		IDictionary games = (IDictionary)State.GetField("RankGames").GetValue(null);
		lock (games)
			return (games.Count, games.Values.Cast<object>().Count(g => (bool)g.GetType().GetField("Reported").GetValue(g)));
	}
}
