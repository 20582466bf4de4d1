// Stand-in for the game's web server and master server: the state kept in memory for the run and the shop catalogue.
using System;
using System.Collections.Generic;
using System.Linq;

// src/ItemType.cs, compiled into this program, names this namespace in a using line
namespace UnityEngine { }

namespace GameServer {

class Account {
	public string Login, NickColors, PasswordSha1, SteamId, Email, PasswordTmp = "", TagColors = "", ResetCode;
	public string Status = "ACTIVE"; // ACTIVE, BANNED, MUTED (CONFIRMATION is never set: no e-mail is confirmed here)
	public string Country = "";
	public bool Admin;
	public int Coins, Keys, Boxes, ProLevel, RankPoints = 1000, RankGames;
	public DateTime Registered, LastCheck, ProEnd = Util.Epoch;
	public SortedSet<int> Items = new SortedSet<int>();
	public Ban Ban; // the ban or mute in force
	public List<Ban> Log = new List<Ban>();
	public Dictionary<string, Device> Devices = new Dictionary<string, Device>();
	public HashSet<string> Ips = new HashSet<string>();
	public Dictionary<int, int> NextWin = new Dictionary<int, int>(); // box id -> item the next opening gives
	public int Pro => ProEnd > DateTime.UtcNow ? ProLevel : 0;
	public string Rank => Admin ? "ADMIN" : "USER";
}

class Device { public int Count; public DateTime Last; }

class Ban { public string Admin, Action, Description, Comment; public DateTime Time, End; }

class Member { public Account Account; public bool Owner, Invited; public DateTime Joined; }

class Team {
	public string Tag, TagColors, Name;
	public DateTime Created;
	public int Points = 1000, Games;
	public List<int> Upgrades = new List<int>();
	public List<Member> Members = new List<Member>();
	public Member Of(Account a) => Members.FirstOrDefault(m => m.Account == a);
	public string Code => Convert.ToHexStringLower(System.Text.Encoding.UTF8.GetBytes(Tag)); // the shirt code
}

class Transaction { public int Id, Option; public Account Account; public DateTime Created; }

class RankGame { public string Password; public bool Reported; }

class Host {
	public string Guid, Ip, Port, Name, Comment, Players, Limit, Password, GameType, Dedicated;
	public DateTime Seen;
}

static class State {
	public const int MaxTeams = 3; // teams a player may belong to
	public static readonly DateTime Start = DateTime.UtcNow;
	public static List<Account> Accounts = new List<Account>();
	public static List<Team> Teams = new List<Team>();
	public static List<Transaction> Transactions = new List<Transaction>();
	public static Dictionary<string, RankGame> RankGames = new Dictionary<string, RankGame>();
	public static Dictionary<string, Host> Hosts = new Dictionary<string, Host>();
	public static List<string[]> News = new List<string[]>(); // newest first: date, topic, description, button label, button link
	public static int NewsCount;
	public static List<Dictionary<string, string>> Stats = new List<Dictionary<string, string>>();
	public static List<string> Bots = new List<string>();
	// start-up options
	public static HashSet<string> Admins = new HashSet<string>();
	// coins and items an account starts with: set only by a test's own call (nothing here sells coins)
	public static Dictionary<string, int> GrantCoins = new Dictionary<string, int>();
	public static Dictionary<string, List<int>> GrantItems = new Dictionary<string, List<int>>();
	public static string RankPass, Version, LastVersion = "";

	public static Account ByLogin(string login) => Accounts.FirstOrDefault(a => a.Login == login);
	public static Account BySteam(string id) => Accounts.FirstOrDefault(a => a.SteamId == id);
	public static Team TeamByTag(string tag) => Teams.FirstOrDefault(t => t.Tag == tag);
	public static List<Team> TeamsOf(Account a, bool invited) => Teams.Where(t => t.Members.Any(m => m.Account == a && m.Invited == invited)).ToList();

	public static void AddNews(string topic, string description, string label = "", string link = "") {
		News.Insert(0, new[] { Util.Date(DateTime.UtcNow), topic, description, label, link });
		if (News.Count > 20) News.RemoveAt(20);
		NewsCount++;
	}

	// ends a ban or mute whose time is over
	public static void Refresh(Account a) {
		if (a.Ban == null || a.Ban.End > DateTime.UtcNow) return;
		a.Log.Add(new Ban { Admin = "SYSTEM", Action = a.Status == "MUTED" ? "AUTOUNMUTE" : "AUTOUNBAN", Time = a.Ban.End, End = a.Ban.End, Description = "", Comment = "" });
		a.Ban = null;
		a.Status = "ACTIVE";
	}
}

// The shop catalogue: ids 0..Count-1 (the highest id the client names is ball3DBadgeID 636).
static class Shop {
	public const int Count = 637, BoxSize = 8, PromoItems = 3, PromoSeconds = 900;
	public const int Fullscreen = 110, ShirtNumber = 121, Pro1 = 220, Pro4 = 223, Key = 241, GoldenBox = 242, Camera = 267,
		Nick = 352, OldSchool = 377, ShirtGrass = 394, ShirtNet = 395, Ball3DCelebration = 635, Ball3DBadge = 636;
	public static readonly int[] BoxIds = { GoldenBox, 354, 370, 376, 393, 411, 427, 443, 459, 634 };
	public static readonly ItemType[] Type = new ItemType[Count];
	public static readonly int[] Rarity = new int[Count], BasePrice = new int[Count];
	public static readonly List<int> Cosmetic = new List<int>();
	static readonly Random random = new Random();

	static Shop() {
		// every type of the game's enum except Main and the reserved ones is a cosmetic type
		var cosmetic = Enum.GetValues<ItemType>().Where(t => t != ItemType.Main && t < ItemType.Length && !t.ToString().EndsWith("_SYSTEM_RESERVED")).ToArray();
		int[] rarityPrice = { 100, 150, 250, 400, 700 };
		for (int i = 0; i < Count; i++) {
			Type[i] = cosmetic[i % cosmetic.Length];
			Rarity[i] = (i * 7 + 3) % 5;
			BasePrice[i] = rarityPrice[Rarity[i]];
		}
		Fixed(Fullscreen, 250); Fixed(ShirtNumber, 150); Fixed(Key, 100); Fixed(Camera, 500); Fixed(Nick, 1000); Fixed(OldSchool, 400);
		for (int i = Pro1; i <= Pro4; i++) Fixed(i, 300 * (i - Pro1 + 1));
		foreach (var b in BoxIds) Fixed(b, b == GoldenBox ? 150 : 200);
		Type[ShirtGrass] = Type[ShirtNet] = ItemType.DefaultLook;
		Type[Ball3DCelebration] = ItemType.Celebration;
		Type[Ball3DBadge] = ItemType.Badge;
		for (int i = 0; i < Count; i++) if (Type[i] != ItemType.Main) Cosmetic.Add(i);
	}

	static void Fixed(int id, int price) { Type[id] = ItemType.Main; Rarity[id] = 0; BasePrice[id] = price; }

	public static bool IsBox(int id) => BoxIds.Contains(id);

	// the price now: a few cosmetic items are at half price, changing every PromoSeconds since the start
	public static (int price, int prev, DateTime end) Price(int id) {
		int slot = (int)((DateTime.UtcNow - State.Start).TotalSeconds / PromoSeconds);
		if (Promos(slot).Contains(id)) return (BasePrice[id] / 2, BasePrice[id], State.Start.AddSeconds((slot + 1) * PromoSeconds));
		return (BasePrice[id], -1, Util.Epoch);
	}

	public static int[] Promos(int slot) => Enumerable.Range(0, PromoItems).Select(k => Cosmetic[(slot * 37 + k * 101) % Cosmetic.Count]).ToArray();
	public static int[] PromosNow() => Promos((int)((DateTime.UtcNow - State.Start).TotalSeconds / PromoSeconds));

	// what a box holds: BoxSize items of its kind, spread over the catalogue
	public static List<int> Contents(int box) {
		ItemType? kind = box switch {
			370 => ItemType.Visual, 376 => ItemType.Emotion, 393 => ItemType.Badge, 411 => ItemType.DefaultLook,
			427 => ItemType.ShotEffect, 443 => ItemType.Celebration, _ => null
		};
		var pool = Cosmetic.Where(i => kind == null || Type[i] == kind).ToList();
		return Enumerable.Range(0, BoxSize).Select(k => pool[(box + k * pool.Count / BoxSize) % pool.Count]).Distinct().ToList();
	}

	// a win from a box: rarer items come less often; items the player owns only when all are owned
	public static int Draw(int box, ICollection<int> owned) {
		var items = Contents(box);
		if (items.Any(i => !owned.Contains(i))) items = items.Where(i => !owned.Contains(i)).ToList();
		int total = items.Sum(i => 5 - Rarity[i]), pick = random.Next(total);
		foreach (var i in items) if ((pick -= 5 - Rarity[i]) < 0) return i;
		return items[0];
	}
}
}
