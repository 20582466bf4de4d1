// Stand-in for the game's web server and master server: the account script /bas/bas.php?o=N (accounts, teams, shop, ranking, admin).
// Status line first; "0" is OK. Besides the codes the client names: 3 = bad data, 9 = wrong login or password.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameServer {

static class Bas {
	// the client's own patterns (BASManager.CheckTeamTag, CheckTeamTagColors, CheckTeamName)
	static readonly Regex TagRe = new Regex(@"^[a-z0-9_\\\(\)\[\]\{\}\'\~\/\`\:\;\|\$\-\!\@\#\%\&\*\?\,\.\+\=\""]+$");
	static readonly Regex ColorsRe = new Regex(@"^[a-zA-Z0-9_\\\(\)\[\]\{\}\'\~\/\`\:\;\|\^\$\-\!\@\#\%\&\*\?\,\.\+\=\""]+$");
	static readonly Regex NameRe = new Regex(@"^[a-zA-Z0-9 ]*$");
	static DateTime Now => DateTime.UtcNow;

	public static string Run(Req r) {
		if (r.Query["ver"] is string ver && ver != "") State.LastVersion = ver;
		switch (r.Query["o"]) {
			case "30": return Register(r);
			case "31": return Login(r);
			case "14": return Refresh(r);
			case "5": return HostCheck(r);
			case "7": return State.TeamByTag(Util.Plain(r["tag"])) == null ? "1" : "0";
			case "6": return CreateTeam(r);
			case "8": return NickAndTag(r);
			case "9": return LeaveTeam(r);
			case "10": return RemovePlayer(r);
			case "11": return DeleteTeam(r);
			case "12": return UpdateTeam(r);
			case "13": return Invite(r);
			case "15": return AnswerInvitation(r);
			case "16": return SendResetCode(r);
			case "17": return ChangePassword(r);
			case "38": return ChangeLogin(r);
			case "39": return UpgradeTeam(r);
			case "20": return Prices();
			case "21": return Buy(r);
			case "22": return CheckCoins(r);
			case "29": return OpenBox(r);
			case "32": return CreateTransaction(r);
			case "27": return OpenRankGame(r);
			case "25": return RankResult(r);
			case "40": return TeamRankResult(r);
			case "1002": return Admin.PlayerSearch(r);
			case "1003": return Admin.SetBan(r);
			case "1004": return Admin.BanList(r);
			case "1006": return Admin.TeamSearch(r);
		}
		return "99"; // no such operation
	}

	static Account Auth(Req r) {
		var a = State.ByLogin(r["login"].ToLowerInvariant());
		return a != null && a.PasswordSha1 == r["password_sha1"].ToLowerInvariant() ? a : null;
	}

	static bool ValidLogin(string login) => login.Length <= 32 && TagRe.IsMatch(login);

	static void Seen(Account a, Req r) {
		foreach (var id in new[] { r["first_duid"], r["duid"] }.Where(d => d != "").Distinct()) {
			if (!a.Devices.TryGetValue(id, out var d)) a.Devices[id] = d = new Device();
			d.Count++;
			d.Last = Now;
		}
		a.Ips.Add(r.Remote);
		a.LastCheck = Now;
	}

	static void WriteTeam(Reply rep, Team t) {
		rep.Add(t.TagColors, t.Name, Util.Date(t.Created), t.Upgrades.Count);
		foreach (var u in t.Upgrades) rep.Add(u);
		rep.Add(t.Members.Count);
		foreach (var m in t.Members) rep.Add(m.Account.NickColors, m.Owner ? "OWNER" : "PLAYER", m.Invited ? "INVITATION" : "ACTIVE", Util.Date(m.Joined));
	}

	static Reply SignItems(Reply rep, Account a) {
		rep.Sign(a.Items.Count);
		foreach (var i in a.Items) rep.Sign(i);
		return rep;
	}

	// o=30: a new account for the Steam user the ticket names
	static string Register(Req r) {
		var steam = Util.SteamIdOf(r["ticket"]);
		if (steam == null) return "4";
		string nick = r["login_case"].Trim(), login = nick.ToLowerInvariant(), password = r["password_sha1"].ToLowerInvariant();
		if (!ValidLogin(login) || !Regex.IsMatch(password, "^[0-9a-f]{40}$")) return "3";
		bool loginUsed = State.ByLogin(login) != null, steamUsed = State.BySteam(steam) != null;
		if (loginUsed || steamUsed) return loginUsed && steamUsed ? "12" : loginUsed ? "1" : "2";
		var a = new Account {
			Login = login, NickColors = nick, PasswordSha1 = password, SteamId = steam, Email = login + "@example.com",
			Registered = Now, Admin = State.Admins.Contains(login)
		};
		if (State.GrantCoins.TryGetValue(login, out var coins)) a.Coins = coins;
		if (State.GrantItems.TryGetValue(login, out var items)) foreach (var i in items) Grant(a, i);
		Seen(a, r);
		State.Accounts.Add(a);
		State.AddNews("Welcome " + nick + "!", nick + " has joined the game.", "Top ranks", "http://" + r.Host + "/tools/top.txt");
		return "0";
	}

	// o=31: sign-in with the ticket: the account block, the teams, the items, the hash
	static string Login(Req r) {
		var steam = Util.SteamIdOf(r["ticket"]);
		if (steam == null) return "4";
		var a = State.BySteam(steam);
		if (a == null) return "1";
		State.Refresh(a);
		if (a.Status == "CONFIRMATION") return "2";
		if (a.Status == "BANNED") return new Reply(3).Add(Util.Date(Now), a.Ban.Description, Util.Date(a.Ban.End)).ToString();
		Seen(a, r);
		a.PasswordTmp = Util.RandomCode(10);
		bool muted = a.Status == "MUTED";
		var rep = new Reply(0).Sign(a.Login, a.PasswordTmp, a.Email, a.NickColors, a.Rank, Util.Date(a.Registered), a.TagColors,
			a.Coins, a.Pro, Util.Date(a.ProEnd), a.RankPoints, a.RankGames, a.Keys, a.Boxes, Util.Date(Util.Epoch), a.PasswordSha1,
			muted ? "MUTED" : "ACTIVE", muted ? a.Ban.Description : "", muted ? Util.Date(a.Ban.End) : "");
		var teams = State.TeamsOf(a, false);
		rep.Add(teams.Count);
		foreach (var t in teams) WriteTeam(rep, t);
		return SignItems(rep, a).Hash().ToString();
	}

	// o=14: the refresh: temporary password, invitations, items, keys, pro
	static string Refresh(Req r) {
		var a = Auth(r);
		if (a == null) return "9";
		if (r["generate_password_tmp"] == "1" || a.PasswordTmp == "") a.PasswordTmp = Util.RandomCode(10);
		var rep = new Reply(0).Add(a.PasswordTmp);
		var invitations = State.TeamsOf(a, true);
		rep.Add(invitations.Count);
		foreach (var t in invitations) WriteTeam(rep, t);
		return SignItems(rep, a).Sign(a.Keys, a.Pro, Util.Date(a.ProEnd)).Hash().ToString();
	}

	// o=5: a host checks a joining player's login and temporary password
	static string HostCheck(Req r) {
		var a = State.ByLogin(Util.Plain(r["login"]));
		if (a == null || a.PasswordTmp == "" || a.PasswordTmp != r["password_tmp"]) return "1";
		State.Refresh(a);
		if (a.Status == "BANNED") return "3";
		var shirts = a.Items.Where(i => i == Shop.ShirtGrass || i == Shop.ShirtNet).ToList();
		var rep = new Reply(0).Sign(a.NickColors, a.Rank, a.TagColors, a.Pro, a.RankPoints, a.RankGames, a.Status == "MUTED" ? "MUTED" : "ACTIVE", shirts.Count);
		foreach (var i in shirts) rep.Sign(i);
		return SignItems(rep, a).Hash().ToString();
	}

	// o=6
	static string CreateTeam(Req r) {
		var a = Auth(r);
		if (a == null) return "9";
		string tag = r["tag"].ToLowerInvariant(), colors = r["tag_colors"], name = r["name"];
		if (!TagRe.IsMatch(tag) || Util.Plain(colors) != tag || !ColorsRe.IsMatch(colors) || !NameRe.IsMatch(name)) return "3";
		if (State.TeamByTag(tag) != null) return "1";
		if (State.TeamsOf(a, false).Count >= State.MaxTeams) return "2";
		var t = new Team { Tag = tag, TagColors = colors, Name = name, Created = Now };
		t.Members.Add(new Member { Account = a, Owner = true, Joined = Now });
		State.Teams.Add(t);
		State.AddNews("New team " + colors, a.NickColors + " has founded the team " + colors + " " + name + ".");
		return "0";
	}

	// o=8: nick colours (same login) and the tag shown (one of the player's teams, or none)
	static string NickAndTag(Req r) {
		var a = Auth(r);
		if (a == null) return "9";
		string nick = r["new_nick_colors"], tag = r["new_tag_colors"];
		if (Util.Plain(nick) != a.Login) return "1";
		if (tag != "" && (State.TeamByTag(Util.Plain(tag)) is not Team t || t.Of(a) is not Member m || m.Invited)) return "2";
		a.NickColors = nick;
		a.TagColors = tag;
		return "0";
	}

	// the team of tag_colors and the caller's membership in it
	static (Account, Team, Member) Membership(Req r, string field = "tag_colors") {
		var a = Auth(r);
		var t = State.TeamByTag(Util.Plain(r[field]));
		return (a, t, a == null || t == null ? null : t.Of(a));
	}

	static void Drop(Team t, Member m) {
		t.Members.Remove(m);
		if (Util.Plain(m.Account.TagColors) == t.Tag) m.Account.TagColors = "";
	}

	// o=9
	static string LeaveTeam(Req r) {
		var (a, t, m) = Membership(r);
		if (a == null) return "9";
		if (m == null || m.Invited) return "1";
		if (m.Owner) return "2"; // the owner deletes the team instead
		Drop(t, m);
		return "0";
	}

	// o=10: the owner removes a player or an invitation
	static string RemovePlayer(Req r) {
		var (a, t, m) = Membership(r);
		if (a == null) return "9";
		if (m == null || !m.Owner) return "1";
		var target = t.Members.FirstOrDefault(x => x.Account.Login == Util.Plain(r["nick_colors"]));
		if (target == null || target.Owner) return "2";
		Drop(t, target);
		return "0";
	}

	// o=11
	static string DeleteTeam(Req r) {
		var (a, t, m) = Membership(r);
		if (a == null) return "9";
		if (m == null || !m.Owner) return "1";
		foreach (var x in t.Members.ToList()) Drop(t, x);
		State.Teams.Remove(t);
		return "0";
	}

	// o=12: new tag colours (same tag) and name
	static string UpdateTeam(Req r) {
		var (a, t, m) = Membership(r, "new_tag_colors");
		if (a == null) return "9";
		if (m == null || !m.Owner) return "1";
		string colors = r["new_tag_colors"], name = r["new_name"];
		if (!ColorsRe.IsMatch(colors) || !NameRe.IsMatch(name)) return "3";
		foreach (var x in t.Members) if (Util.Plain(x.Account.TagColors) == t.Tag) x.Account.TagColors = colors;
		t.TagColors = colors;
		t.Name = name;
		return "0";
	}

	// o=13: 0 + the invitee's nick colours; 2 banned, 3 not active, 4 unknown, 5 in the team, 6 invited
	static string Invite(Req r) {
		var (a, t, m) = Membership(r);
		if (a == null) return "9";
		if (m == null || !m.Owner) return "1";
		var b = State.ByLogin(Util.Plain(r["invite_nick"]));
		if (b == null) return "4";
		State.Refresh(b);
		if (b.Status == "BANNED") return "2";
		if (b.Status == "CONFIRMATION") return "3";
		if (t.Of(b) is Member x) return x.Invited ? "6" : "5";
		t.Members.Add(new Member { Account = b, Invited = true, Joined = Now });
		return "0\n" + b.NickColors;
	}

	// o=15: accept or reject an invitation; 2 = too many teams
	static string AnswerInvitation(Req r) {
		var (a, t, m) = Membership(r);
		if (a == null) return "9";
		if (m == null || !m.Invited) return "1";
		if (r["accepted"] != "1") { Drop(t, m); return "0"; }
		if (State.TeamsOf(a, false).Count >= State.MaxTeams) return "2";
		m.Invited = false;
		m.Joined = Now;
		return "0";
	}

	// o=16: the reset code is "mailed": written to standard output
	static string SendResetCode(Req r) {
		var a = State.Accounts.FirstOrDefault(x => x.Email == r["email"].ToLowerInvariant());
		if (a == null) return "1";
		a.ResetCode = Util.RandomCode(8);
		Console.WriteLine("mail to " + a.Email + ": password reset code " + a.ResetCode);
		return "0";
	}

	// o=17: by the old password (signed in) or by the reset code; 1 old password wrong, 2 reset code wrong
	static string ChangePassword(Req r) {
		string code = r["reset_code"], password = r["new_password"];
		if (password == "" || password != r["new_password_confirmation"]) return "3";
		Account a;
		if (code != "") {
			a = State.Accounts.FirstOrDefault(x => x.ResetCode == code);
			if (a == null || (r["login"] != "" && r["login"].ToLowerInvariant() != a.Login)) return "2";
		} else {
			a = State.ByLogin(r["login"].ToLowerInvariant());
			if (a == null || a.PasswordSha1 != Util.Sha1(r["old_password"])) return "1";
		}
		a.PasswordSha1 = Util.Sha1(password);
		a.ResetCode = null;
		return "0";
	}

	// o=38: a new login, paid with the nick item; 1 = login in use
	static string ChangeLogin(Req r) {
		var a = Auth(r);
		if (a == null) return "9";
		var login = r["login_new"].ToLowerInvariant();
		if (!ValidLogin(login)) return "3";
		if (State.ByLogin(login) != null) return "1";
		if (!a.Items.Remove(Shop.Nick)) return "2";
		a.Login = login;
		a.NickColors = login;
		return "0";
	}

	// o=39: the owner spends an owned item on the team; 1 = already upgraded with it
	static string UpgradeTeam(Req r) {
		var (a, t, m) = Membership(r, "tag");
		if (a == null) return "9";
		if (m == null || !m.Owner) return "2";
		int id = r.Int("item_id", -1);
		if (t.Upgrades.Contains(id)) return "1";
		if (!a.Items.Remove(id)) return "3";
		t.Upgrades.Add(id);
		return "0";
	}

	// o=20: item count, server time, then price, previous price, promotion end, rarity for each item
	static string Prices() {
		var rep = new Reply(0).Add(Shop.Count, Util.Date(Now));
		for (int i = 0; i < Shop.Count; i++) {
			var (price, prev, end) = Shop.Price(i);
			rep.Add(price, prev, Util.Date(end), Shop.Rarity[i]);
		}
		return rep.ToString();
	}

	// what owning an item means: pro packages raise the level for 30 days, the key and the golden box are counted
	static void Grant(Account a, int id) {
		if (id >= Shop.Pro1 && id <= Shop.Pro4) {
			a.ProLevel = Math.Max(a.Pro, id - Shop.Pro1 + 1);
			a.ProEnd = (a.ProEnd > Now ? a.ProEnd : Now).AddDays(30);
		} else if (id == Shop.Key) a.Keys++;
		else if (id == Shop.GoldenBox) a.Boxes++;
		else a.Items.Add(id);
	}

	// o=21: 0 + coins, pro level, pro end, keys, boxes, hash; 1 too few coins; 2 price changed + price lines; 4 owned
	static string Buy(Req r) {
		var a = Auth(r);
		if (a == null) return "9";
		int id = r.Int("item_id", -1);
		if (id < 0 || id >= Shop.Count || id == Shop.Camera || id == Shop.Nick) return "3";
		var (price, prev, end) = Shop.Price(id);
		if (r.Int("item_price", -1) != price) return new Reply(2).Add(price, prev, Util.Date(end)).ToString();
		if (a.Items.Contains(id)) return "4";
		if (a.Coins < price) return "1";
		a.Coins -= price;
		Grant(a, id);
		return new Reply(0).Sign(a.Coins, a.Pro, Util.Date(a.ProEnd), a.Keys, a.Boxes).Hash().ToString();
	}

	// o=22: coins, nick item owned, coin transactions still pending (they stay unpaid); 2 = wrong login
	static string CheckCoins(Req r) {
		var a = Auth(r);
		if (a == null) return "2";
		return new Reply(0).Add(a.Coins, a.Items.Contains(Shop.Nick) ? 1 : 0, State.Transactions.Any(x => x.Account == a) ? 1 : 0).ToString();
	}

	// o=29: owned items, the box's items, the item the next opening gives (-1: can't open), the win when opening, hash.
	// Opening needs a key (spent) and the box (owned; the golden box: one counted box, spent).
	static string OpenBox(Req r) {
		var a = Auth(r);
		if (a == null) return "9";
		int box = r.Int("box_id", -1);
		bool open = r["get_items_only"] != "1", ok = Shop.IsBox(box);
		bool CanOpen() => ok && a.Keys > 0 && (box == Shop.GoldenBox ? a.Boxes > 0 : a.Items.Contains(box));
		int Next() {
			if (!CanOpen()) return -1;
			if (!a.NextWin.ContainsKey(box)) a.NextWin[box] = Shop.Draw(box, a.Items);
			return a.NextWin[box];
		}
		int win = -10;
		if (open) {
			ok = CanOpen();
			if (ok) {
				win = Next();
				a.NextWin.Remove(box);
				a.Keys--;
				if (box == Shop.GoldenBox) a.Boxes--;
				a.Items.Add(win);
			}
		}
		var contents = Shop.IsBox(box) ? Shop.Contents(box) : new List<int>();
		var rep = SignItems(new Reply(ok ? 0 : 1), a).Sign(contents.Count);
		foreach (var i in contents) rep.Sign(i);
		rep.Sign(Next());
		if (open) rep.Sign(win);
		return rep.Hash().ToString();
	}

	// o=32: a coin (or nick item) transaction; nothing here ever confirms it
	static string CreateTransaction(Req r) {
		var a = State.BySteam(r["steam_id"]);
		if (a == null || a.PasswordSha1 != r["password_sha1"].ToLowerInvariant()) return "9";
		int option = r.Int("transaction_option_id", -1);
		if (option < 0) return "3";
		var t = new Transaction { Id = State.Transactions.Count + 1, Option = option, Account = a, Created = Now };
		State.Transactions.Add(t);
		return "0\n" + t.Id;
	}

	// o=27: a dedicated server opens a ranked game: id and password
	static string OpenRankGame(Req r) {
		if (State.RankPass == null || r["login"] != "dedicated_sv" || r["password_sha1"].ToLowerInvariant() != Util.Sha1(State.RankPass)) return "1";
		var id = (State.RankGames.Count + 1).ToString();
		State.RankGames[id] = new RankGame { Password = Util.RandomCode(16) };
		return "0\n" + id + "\n" + State.RankGames[id].Password;
	}

	static double Expected(double own, double other) => 1 / (1 + Math.Pow(10, (other - own) / 400));

	// o=25: a ranked result, signed with the salt: 0 + count + login, points, games each; 3 not qualified, 4 not a ranked game, 5 bad hash, 6 too many guests
	static string RankResult(Req r) {
		if (!State.RankGames.TryGetValue(r["id"], out var game) || game.Password != r["password"]) return "4";
		int count = r.Int("stats_players_length");
		var data = "\n" + r["stats_score_red"] + "\n" + r["stats_score_blue"] + "\n" + r["stats_time"] + "\n" + count;
		var players = new List<(Account account, bool red, bool quit)>();
		int logged = 0, reds = 0;
		for (int i = 0; i < count; i++) {
			string nick = r["stats_players_nick_" + i], team = r["stats_players_team_" + i];
			data += "\n" + nick + "\n" + r["stats_players_logged_" + i] + "\n" + team + "\n" + r["stats_players_time_" + i] + "\n" + r["stats_players_rageQuit_" + i];
			if (team == "Red") reds++;
			if (r["stats_players_logged_" + i] != "1") continue;
			logged++;
			if (State.ByLogin(Util.Plain(nick)) is Account a) players.Add((a, team == "Red", r["stats_players_rageQuit_" + i] == "1"));
		}
		if (r["sw"] != Util.Sha1(Util.Salt + data + Util.Salt)) return "5";
		if (game.Reported || reds < 3 || count - reds < 3) return "3";
		if (logged < 0.7 * count) return "6";
		game.Reported = true;
		int red = r.Int("stats_score_red"), blue = r.Int("stats_score_blue");
		double Avg(bool side) => players.Where(p => p.red == side).Select(p => (double)p.account.RankPoints).DefaultIfEmpty(1000).Average();
		double redAvg = Avg(true), blueAvg = Avg(false);
		var rep = new Reply(0).Add(players.Count);
		foreach (var p in players) {
			double score = red == blue ? 0.5 : (red > blue) == p.red ? 1 : 0;
			if (p.quit) score = 0;
			p.account.RankPoints += (int)Math.Round(32 * (score - Expected(p.red ? redAvg : blueAvg, p.red ? blueAvg : redAvg)));
			p.account.RankGames++;
			rep.Add(p.account.Login, p.account.RankPoints, p.account.RankGames);
		}
		State.AddNews("Ranked game " + red + ":" + blue, "A ranked game ended " + red + ":" + blue + ".", "Top ranks", "http://" + r.Host + "/tools/top.txt");
		return rep.ToString();
	}

	// o=40: a team ranked result (the scores decide it); 1 = unknown team, 4 = wrong password
	static string TeamRankResult(Req r) {
		if (State.RankPass == null || r["dedicated_rank_password"] != State.RankPass) return "4";
		Team red = State.TeamByTag(Util.Plain(r["red_tag"])), blue = State.TeamByTag(Util.Plain(r["blue_tag"]));
		if (red == null || blue == null || red == blue) return "1";
		int redScore = r.Int("red_score"), blueScore = r.Int("blue_score");
		double score = redScore == blueScore ? 0.5 : redScore > blueScore ? 1 : 0;
		int change = (int)Math.Round(32 * (score - Expected(red.Points, blue.Points)));
		red.Points += change; blue.Points -= change;
		red.Games++; blue.Games++;
		State.AddNews("Team game " + red.TagColors + " " + redScore + ":" + blueScore + " " + blue.TagColors, red.Name + " against " + blue.Name + ".");
		return "0";
	}
}
}
