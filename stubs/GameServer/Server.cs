// Stand-in for the game's web server and master server: the start, the HTTP plumbing and the shared helpers.
// dotnet run --project stubs/GameServer -- --port N [--admin LOGIN]...
//     [--rankpass PASS] [--version V]
//   --admin LOGIN     the account registered with this login is an admin (repeatable)
//   --rankpass PASS   the dedicated servers' ranking password (o=27, o=40); without it no ranked game opens
//   --version V       the version /tools/version.txt names; default: the newest ver= the account script was sent
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace GameServer {

class Req {
	public string Path, Host, Remote;
	public NameValueCollection Query, Form = new NameValueCollection();
	public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
	public string this[string key] => Form[key] ?? Query[key] ?? "";
	public int Int(string key, int fallback = 0) => int.TryParse(this[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : fallback;
}

// A reply of the account script: lines joined with "\n"; Sign adds lines that the closing hash covers.
class Reply {
	readonly List<string> lines = new List<string>();
	readonly StringBuilder signed = new StringBuilder();
	public Reply(object status) { Add(status); }
	public Reply Add(params object[] values) { foreach (var v in values) lines.Add(Util.Clean(v)); return this; }
	public Reply Sign(params object[] values) {
		foreach (var v in values) { var s = Util.Clean(v); lines.Add(s); signed.Append('\n').Append(s); }
		return this;
	}
	public Reply Hash() { lines.Add(Util.Sha1(Util.Salt + signed + Util.Salt)); return this; }
	public override string ToString() => string.Join("\n", lines);
}

static class Util {
	public const string Salt = "zx8Wq1salt"; // BASManager.sw
	public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	static readonly Random random = new Random();

	public static string Date(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	public static string Sha1(string s) => Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(s)));
	public static string Clean(object v) => Convert.ToString(v, CultureInfo.InvariantCulture)?.Replace("\r", "").Replace('\n', ' ') ?? "";
	// colour codes (^ and the character after it) removed, lower case: a nick's login, a tag's plain tag
	public static string Plain(string s) => Regex.Replace(s ?? "", @"\^.", "").ToLowerInvariant();
	public static string RandomCode(int n) {
		const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
		return new string(Enumerable.Range(0, n).Select(_ => chars[random.Next(chars.Length)]).ToArray());
	}

	// the Steam user a sign-in ticket names: hex (either case) of the ASCII "ticket:" + user id; null if unreadable
	public static string SteamIdOf(string hex) {
		try {
			var text = Encoding.ASCII.GetString(Convert.FromHexString(Regex.Replace(hex ?? "", @"[\s-]", ""))).TrimEnd('\0');
			return text.StartsWith("ticket:") && text.Length > 7 ? text.Substring(7) : null;
		} catch (FormatException) { return null; }
	}

	// a plain one-colour PNG
	public static byte[] Png(int w, int h, string hexColor) {
		var rgb = Convert.FromHexString(hexColor);
		var raw = new byte[h * (w * 3 + 1)];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++) Array.Copy(rgb, 0, raw, y * (w * 3 + 1) + 1 + x * 3, 3);
		var z = new MemoryStream();
		using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
		var png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		var head = new byte[13];
		BinaryPrimitives.WriteInt32BigEndian(head, w);
		BinaryPrimitives.WriteInt32BigEndian(head.AsSpan(4), h);
		head[8] = 8; head[9] = 2; // 8 bits, RGB
		Chunk(png, "IHDR", head);
		Chunk(png, "IDAT", z.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream s, string type, byte[] data) {
		var t = Encoding.ASCII.GetBytes(type);
		var n = new byte[4];
		BinaryPrimitives.WriteInt32BigEndian(n, data.Length);
		s.Write(n); s.Write(t); s.Write(data);
		BinaryPrimitives.WriteUInt32BigEndian(n, Crc(Crc(0xFFFFFFFF, t), data) ^ 0xFFFFFFFF);
		s.Write(n);
	}

	static uint Crc(uint c, byte[] data) {
		foreach (var b in data) {
			c ^= b;
			for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
		}
		return c;
	}
}

static class Server {
	static void Main(string[] args) {
		int port = 8080;
		for (int i = 0; i + 1 < args.Length; i++) {
			string value = args[i + 1];
			switch (args[i]) {
				case "--port": port = int.Parse(value); i++; break;
				case "--admin": State.Admins.Add(value.ToLowerInvariant()); i++; break;
				case "--rankpass": State.RankPass = value; i++; break;
				case "--version": State.Version = value; i++; break;
			}
		}
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		Console.WriteLine("GameServer listening on 127.0.0.1:" + port);
		while (true) {
			var context = listener.GetContext();
			try { Handle(context); }
			catch (Exception e) {
				Console.Error.WriteLine(context.Request.Url + ": " + e);
				try { Send(context, 500, "text/plain", Encoding.UTF8.GetBytes("ERROR")); } catch (Exception) { }
			}
		}
	}

	static void Handle(HttpListenerContext context) {
		var request = context.Request;
		var r = new Req {
			Path = request.Url.AbsolutePath,
			Host = request.Url.Authority,
			Remote = request.RemoteEndPoint.Address.ToString(),
			Query = HttpUtility.ParseQueryString(request.Url.Query)
		};
		var body = new MemoryStream();
		request.InputStream.CopyTo(body);
		ParseForm(r, request.ContentType ?? "", body.ToArray());
		var (code, type, data) = Route(r);
		Send(context, code, type, data);
	}

	static void Send(HttpListenerContext context, int code, string type, byte[] data) {
		var response = context.Response;
		response.StatusCode = code;
		response.ContentType = type;
		response.ContentLength64 = data.Length;
		response.OutputStream.Write(data);
		response.Close();
	}

	// form fields of a multipart/form-data body (the parts with a file name, like "binary", go to Files) or of a url-encoded one
	static void ParseForm(Req r, string contentType, byte[] body) {
		if (contentType.StartsWith("application/x-www-form-urlencoded")) {
			r.Form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
			return;
		}
		var m = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?");
		if (!contentType.StartsWith("multipart/form-data") || !m.Success) return;
		var text = Encoding.Latin1.GetString(body); // one char a byte, so binary parts survive
		foreach (var part in text.Split("--" + m.Groups[1].Value)) {
			int split = part.IndexOf("\r\n\r\n");
			if (split < 0) continue;
			var head = part.Substring(0, split);
			var name = Regex.Match(head, "\\bname=\"?([^\";\r\n]*)\"?");
			if (!name.Success) continue;
			var value = part.Substring(split + 4);
			if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
			var bytes = Encoding.Latin1.GetBytes(value);
			if (head.Contains("filename=") || name.Groups[1].Value == "binary") r.Files[name.Groups[1].Value] = bytes;
			else r.Form.Add(name.Groups[1].Value, Encoding.UTF8.GetString(bytes));
		}
	}

	static (int, string, byte[]) Text(string s, int code = 200) => (code, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(s));

	static (int, string, byte[]) Route(Req r) {
		switch (r.Path) {
			case "/bas/bas.php": return Text(Bas.Run(r));
			case "/master/register": return Text(Pages.MasterRegister(r));
			case "/master/unregister": State.Hosts.Remove(r["guid"]); return Text("OK");
			case "/master/list": return Text(Pages.MasterList(r));
			case "/tools/images.html": return Text(Pages.Ads(r));
			case "/tools/get_colors.php":
				var team = Pages.TeamByCode(r["code"]);
				return team == null ? Text("", 404) : Text(Pages.Colors(team));
			case "/tools/stats.php": return Text(Pages.Stats(r));
			case "/ajax.php":
				var bot = r["action"] == "registerBot" ? Pages.RegisterBot(r) : null;
				return bot == null ? Text("ERROR", 404) : (200, "application/json", Encoding.UTF8.GetBytes(bot));
			case "/tools/news.txt": return Text(Pages.News());
			case "/tools/top.txt": return Text(Pages.Top(r));
			case "/tools/version.txt": return Text(State.Version ?? State.LastVersion);
		}
		var png = Pages.Image(r.Path);
		return png == null ? Text("Not Found", 404) : (200, "image/png", png);
	}
}
}
