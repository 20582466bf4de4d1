// Stand-in for the game's web server and master server: the admin operations of the account script (o=1002..1006).
// Each needs the sign-in ticket of an account made admin by the --admin start-up option; else "4".
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer {

static class Admin {
	static Account AdminOf(Req r) {
		var a = State.BySteam(Util.SteamIdOf(r["ticket"]) ?? "");
		return a != null && a.Admin ? a : null;
	}

	static void AddPlayer(Reply rep, Account a) => rep.Add(a.NickColors, a.Status, Util.Date(a.Registered), Util.Date(a.LastCheck), a.Country);

	static void AddBan(Reply rep, Ban b) => rep.Add(b.Admin, Util.Date(b.Time), Util.Date(b.End), b.Description, b.Comment);

	// o=1002: the logins equal to the search (else containing it); one match: the whole record
	public static string PlayerSearch(Req r) {
		if (AdminOf(r) == null) return "4";
		var q = Util.Plain(r["login"].Replace("\\_", "_"));
		var found = State.Accounts.Where(a => a.Login == q).ToList();
		if (found.Count == 0) found = State.Accounts.Where(a => a.Login.Contains(q)).ToList();
		if (found.Count == 0) return "1";
		found.ForEach(State.Refresh);
		var rep = new Reply(0).Add(found.Count);
		if (found.Count > 1) {
			foreach (var a in found) AddPlayer(rep, a);
			return rep.ToString();
		}
		var p = found[0];
		rep.Add(p.NickColors, p.TagColors, p.Status, Util.Date(p.Registered), Util.Date(p.LastCheck), p.Country);
		if (p.Ban != null) { rep.Add(1); AddBan(rep, p.Ban); }
		rep.Add(p.Log.Count);
		foreach (var b in p.Log) rep.Add(b.Admin, b.Action, Util.Date(b.Time), Util.Date(b.End), b.Description, b.Comment);
		rep.Add(0); // ip type: unknown
		var teams = State.TeamsOf(p, false);
		rep.Add(teams.Count);
		foreach (var t in teams) {
			var m = t.Of(p);
			rep.Add(t.TagColors, Util.Date(t.Created), Util.Date(m.Joined), m.Owner ? "OWNER" : "PLAYER");
		}
		rep.Add(p.Devices.Count);
		foreach (var d in p.Devices) rep.Add(d.Key, d.Value.Count, Util.Date(d.Value.Last));
		var byDevice = State.Accounts.Where(a => a != p).SelectMany(a => a.Devices.Keys.Where(p.Devices.ContainsKey).Select(d => (a, d))).ToList();
		rep.Add(byDevice.Count);
		foreach (var (a, d) in byDevice) { AddPlayer(rep, a); rep.Add(d); }
		var byIp = State.Accounts.Where(a => a != p && a.Ips.Overlaps(p.Ips)).ToList();
		rep.Add(byIp.Count);
		foreach (var a in byIp) AddPlayer(rep, a);
		return rep.ToString();
	}

	// o=1003: ban 1 = ban, 2 = mute, 0 = unban/unmute; duration in days; 1 = unknown login, 2 = nothing to lift, 3 = bad duration
	public static string SetBan(Req r) {
		var admin = AdminOf(r);
		if (admin == null) return "4";
		var a = State.ByLogin(Util.Plain(r["login"]));
		if (a == null) return "1";
		State.Refresh(a);
		int kind = r.Int("ban", -1), days = r.Int("duration");
		var now = DateTime.UtcNow;
		var entry = new Ban { Admin = admin.NickColors, Time = now, End = now, Description = r["description"], Comment = r["comment"] };
		if (kind == 0) {
			if (a.Ban == null) return "2";
			entry.Action = a.Status == "MUTED" ? "UNMUTE" : "UNBAN";
			a.Ban = null;
			a.Status = "ACTIVE";
		} else if (kind == 1 || kind == 2) {
			if (days <= 0) return "3";
			entry.Action = kind == 1 ? "BAN" : "MUTE";
			entry.End = now.AddDays(days);
			a.Ban = entry;
			a.Status = kind == 1 ? "BANNED" : "MUTED";
			if (kind == 1) a.PasswordTmp = ""; // a banned player's game sessions end
		} else return "3";
		a.Log.Add(entry);
		return "0";
	}

	// o=1004: all banned or muted players, then the page asked for
	public static string BanList(Req r) {
		if (AdminOf(r) == null) return "4";
		State.Accounts.ForEach(State.Refresh);
		var banned = State.Accounts.Where(a => a.Ban != null).OrderByDescending(a => a.Ban.Time).ToList();
		var page = banned.Skip(Math.Max(0, r.Int("limit_start"))).Take(Math.Max(0, r.Int("limit_count", 100))).ToList();
		var rep = new Reply(0).Add(banned.Count, page.Count);
		foreach (var a in page) {
			rep.Add(a.NickColors);
			AddBan(rep, a.Ban);
			rep.Add(a.Status, a.Country);
		}
		return rep.ToString();
	}

	// o=1006: a team by tag: 0, 1, tag colours, name, created, players (nick, joined, country, rank, status); 1 = no such tag
	public static string TeamSearch(Req r) {
		if (AdminOf(r) == null) return "4";
		var t = State.TeamByTag(Util.Plain(r["tag"]));
		if (t == null) return "1";
		var rep = new Reply(0).Add(1, t.TagColors, t.Name, Util.Date(t.Created), t.Members.Count);
		foreach (var m in t.Members) {
			State.Refresh(m.Account);
			rep.Add(m.Account.NickColors, Util.Date(m.Joined), m.Account.Country, m.Owner ? "OWNER" : "PLAYER", m.Account.Status);
		}
		return rep.ToString();
	}
}
}
