// Stand-in for the game's web server and master server: the domain's pages and the master server's host list.
// Formats (plain text, lines joined with "\n", no trailing newline; dates "yyyy-MM-dd HH:mm:ss" UTC):
//   /tools/news.txt     line 1: the news number (how many news items were published since the start; it only grows),
//                       then one item a line, newest first, at most 20: date|topic|description|buttonLabel|buttonLink
//                       (buttonLabel and buttonLink empty for no button; '|' inside a value is written as '/').
//                       Items come from what happens: registrations, new teams, ranked and team ranked results.
//   /tools/top.txt      one player a line, best first, at most ?count= (default 100): rankPoints|rankGames|countryCode|nickColors
//                       (every account not banned; by points, then games; countryCode is empty when unknown).
//   /tools/version.txt  the current version string (--version, else the newest ver= sent to the account script).
//   /tools/images.html  the ads list: one ad a line "<imageURL> <seconds>", one for each item on promotion now;
//                       the images (/tools/ads/<itemID>.png) are served here.
//   /teams_/uploads/<code>_1.png, _2.png: the shirts of the team whose code is the lowercase hex of its plain tag's
//                       UTF-8 bytes (tag "abc" -> code "616263"); 404 for no such team.
//   /tools/get_colors.php?code=<code>: the team's two shirt colours "RRGGBB RRGGBB"; 404 for no such team.
//   /ajax.php?action=registerBot&address=&port=&botName=&botNumber=: the bot's profile as one JSON object:
//                       nickTag, countryCode (strings), rank, status, loginStatus (the enums' numbers), currentVisualID,
//                       currentShirtNumber, currentBadgeID, proLevel, rankPoints, rankGames (numbers), isAdmin,
//                       shirtGrass, shirtNet (true/false).
//   /tools/stats.php    what StaticVariables.SendStats sends (query or form fields, any names): stored, answered "OK".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer {

static class Pages {
	public static string News() {
		var lines = new List<string> { State.NewsCount.ToString() };
		lines.AddRange(State.News.Select(n => string.Join("|", n.Select(v => Util.Clean(v).Replace('|', '/')))));
		return string.Join("\n", lines);
	}

	public static string Top(Req r) {
		var players = State.Accounts.Where(a => { State.Refresh(a); return a.Status != "BANNED"; })
			.OrderByDescending(a => a.RankPoints).ThenByDescending(a => a.RankGames).ThenBy(a => a.Login).Take(r.Int("count", 100));
		return string.Join("\n", players.Select(a => a.RankPoints + "|" + a.RankGames + "|" + a.Country + "|" + a.NickColors));
	}

	public static string Ads(Req r) => string.Join("\n", Shop.PromosNow().Select(id => "http://" + r.Host + "/tools/ads/" + id + ".png 10"));

	public static Team TeamByCode(string code) => State.Teams.FirstOrDefault(t => t.Code == (code ?? "").ToLowerInvariant());

	public static string Colors(Team t) {
		var hash = Util.Sha1(t.Tag).ToUpperInvariant();
		return hash.Substring(0, 6) + " " + hash.Substring(6, 6);
	}

	// the images: ads of items and team shirts
	public static byte[] Image(string path) {
		var ad = System.Text.RegularExpressions.Regex.Match(path, @"^/tools/ads/(\d+)\.png$");
		if (ad.Success && int.TryParse(ad.Groups[1].Value, out var id) && id < Shop.Count)
			return Util.Png(512, 128, Util.Sha1("ad" + id).Substring(0, 6));
		var shirt = System.Text.RegularExpressions.Regex.Match(path, @"^/teams_/uploads/([0-9a-fA-F]+)_([12])\.png$");
		var team = shirt.Success ? TeamByCode(shirt.Groups[1].Value) : null;
		if (team == null) return null;
		return Util.Png(128, 128, Colors(team).Split(' ')[shirt.Groups[2].Value == "1" ? 0 : 1]);
	}

	public static string Stats(Req r) {
		var record = new Dictionary<string, string> { ["time"] = Util.Date(DateTime.UtcNow), ["address"] = r.Remote };
		foreach (var fields in new[] { r.Query, r.Form })
			foreach (string key in fields) if (key != null) record[key] = fields[key];
		State.Stats.Add(record);
		return "OK";
	}

	public static string RegisterBot(Req r) {
		string address = r["address"], port = r["port"], name = r["botName"];
		int number = r.Int("botNumber", -1);
		if (address == "" || port == "" || name == "" || number < 0) return null;
		State.Bots.Add(address + ":" + port + " " + number + " " + name);
		return JsonSerializer.Serialize(new Dictionary<string, object> {
			["nickTag"] = "", ["countryCode"] = "", ["rank"] = 2, ["isAdmin"] = false, ["status"] = 1,
			["currentVisualID"] = -1, ["currentShirtNumber"] = (number - 1 + 99) % 99 + 1, ["currentBadgeID"] = -1,
			["proLevel"] = 0, ["rankPoints"] = 1000, ["rankGames"] = 0, ["shirtGrass"] = false, ["shirtNet"] = false,
			["loginStatus"] = 1
		});
	}

	public static string MasterRegister(Req r) {
		string F(string key) => r[key].Replace('\t', ' ').Replace('\n', ' ').Replace("\r", "");
		var guid = F("guid");
		if (guid == "") return "ERROR";
		State.Hosts[guid] = new Host {
			Guid = guid, Ip = r["ip"] == "" ? r.Remote : F("ip"), Port = F("port"), Name = F("name"), Comment = F("comment"),
			Players = F("players"), Limit = F("limit"), Password = r["password"] == "1" ? "1" : "0", GameType = F("gameType"),
			Dedicated = r["dedicated"] == "1" ? "1" : "0", Seen = DateTime.UtcNow
		};
		return "OK";
	}

	public static string MasterList(Req r) {
		foreach (var old in State.Hosts.Values.Where(h => (DateTime.UtcNow - h.Seen).TotalSeconds > 60).ToList()) State.Hosts.Remove(old.Guid);
		return string.Join("\n", State.Hosts.Values.Where(h => h.GameType == r["gameType"])
			.Select(h => string.Join("\t", h.Guid, h.Ip, h.Port, h.Name, h.Comment, h.Players, h.Limit, h.Password, h.GameType, h.Dedicated)));
	}
}
}
