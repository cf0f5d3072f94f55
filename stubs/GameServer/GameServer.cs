// Stand-in for the game server: the CGIs that BririlinBase and the game call (login, version,
// friend registration and lists, coin log, payment record, store purchases, arena log), served
// over HTTP on 127.0.0.1 at a free port. It keeps what it is sent in memory and answers from it, in
// the game's stream format (big-endian ints and longs, strings and blocks with their length first).
// Given a file, it also writes each request there and reads them back at its next start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer : IDisposable
{
	private class ArenaLog
	{
		public int friendId, vsFriendId, key, result, myScore, vsScore, time;
		public string info;
		public byte[] data;
	}

	public readonly string Url;
	/// <summary>The version that version.php reports as the latest.</summary>
	public int LatestVersion = 1;
	private readonly List<string> requests_ = new List<string>();

	private readonly HttpListener listener_ = new HttpListener();
	private readonly Dictionary<int, string> names_ = new Dictionary<int, string>();
	private readonly Dictionary<int, int> values_ = new Dictionary<int, int>();
	private readonly Dictionary<int, List<int>> friends_ = new Dictionary<int, List<int>>();
	private readonly List<ArenaLog> arena_ = new List<ArenaLog>();
	private readonly Dictionary<int, List<long[]>> coinLogs_ = new Dictionary<int, List<long[]>>();
	private readonly Dictionary<int, byte[]> payments_ = new Dictionary<int, byte[]>();
	private readonly Dictionary<int, List<byte[]>> purchases_ = new Dictionary<int, List<byte[]>>();
	private readonly string journal_;

	private GameServer(int port, string journal)
	{
		Url = "http://127.0.0.1:" + port + "/";
		if (journal != null && File.Exists(journal)) {
			foreach (string line in File.ReadAllLines(journal)) {
				string[] r = line.Split('\t');
				Uri uri = new Uri(Url + r[0]);
				Answer(uri.AbsolutePath.Trim('/'), HttpUtility.ParseQueryString(uri.Query), Convert.FromBase64String(r[1]));
			}
		}
		journal_ = journal;
		listener_.Prefixes.Add(Url);
		listener_.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	/// <summary>A server that keeps its requests in journal, or in memory only when that is null.</summary>
	public static GameServer Start(string journal)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return new GameServer(port, journal);
	}

	/// <summary>Each request received so far: the CGI and its query.</summary>
	public string[] GetRequests()
	{
		lock (this) {
			return requests_.ToArray();
		}
	}

	/// <summary>The coin log the player last sent: {time, change} in its order.</summary>
	public List<long[]> GetCoinLog(int friendId)
	{
		lock (this) {
			return coinLogs_.ContainsKey(friendId) ? new List<long[]>(coinLogs_[friendId]) : new List<long[]>();
		}
	}

	/// <summary>The store purchases the player sent, each body as sent.</summary>
	public List<byte[]> GetPurchases(int friendId)
	{
		lock (this) {
			return purchases_.ContainsKey(friendId) ? new List<byte[]>(purchases_[friendId]) : new List<byte[]>();
		}
	}

	public void Dispose()
	{
		listener_.Close();
	}

	private void Serve()
	{
		while (listener_.IsListening) {
			HttpListenerContext c;
			try {
				c = listener_.GetContext();
			} catch (Exception) {
				return;
			}
			MemoryStream body = new MemoryStream();
			c.Request.InputStream.CopyTo(body);
			byte[] reply;
			lock (this) {
				string request = c.Request.Url.PathAndQuery.TrimStart('/');
				requests_.Add(request);
				try {
					reply = Answer(c.Request.Url.AbsolutePath.Trim('/'), c.Request.QueryString, body.ToArray());
				} catch (Exception) {
					// A request missing what its CGI needs gets an error, as from the real server.
					reply = null;
				}
				if (reply != null && journal_ != null) {
					File.AppendAllText(journal_, request + "\t" + Convert.ToBase64String(body.ToArray()) + "\n");
				}
			}
			c.Response.StatusCode = reply == null ? 404 : 200;
			c.Response.Close(reply ?? new byte[0], false);
		}
	}

	private byte[] Answer(string cgi, System.Collections.Specialized.NameValueCollection q, byte[] body)
	{
		MemoryStream os = new MemoryStream();
		int id = Int(q["friendid"]);
		switch (cgi + ":" + q["mode"]) {
		case "login.php:":
			WriteInt(os, names_.ContainsKey(id) ? 1 : 0);
			break;
		case "version.php:":
			WriteInt(os, LatestVersion);
			break;
		case "friend.php:regist":
			if (!names_.ContainsKey(id)) {
				id = names_.Count + 1;
				friends_[id] = new List<int>();
			}
			names_[id] = q["name"];
			values_[id] = Int(q["value"]);
			WriteInt(os, id);
			break;
		case "friend.php:random":
		case "friend.php:list":
			if (!friends_.ContainsKey(id)) {
				return null;
			}
			List<int> reply = friends_[id];
			if (q["mode"] == "random") {
				reply = new List<int>();
				foreach (int other in names_.Keys) {
					if (reply.Count < Int(q["num"]) && other != id && !friends_[id].Contains(other)) {
						reply.Add(other);
					}
				}
				friends_[id].AddRange(reply);
			}
			foreach (int f in reply) {
				MemoryStream b = new MemoryStream();
				WriteInt(b, f);
				WriteBlock(b, Encoding.UTF8.GetBytes(names_[f]));
				WriteInt(b, values_[f]);
				WriteBlock(os, b.ToArray());
			}
			break;
		case "coin_log.php:":
			// The game sends its whole log each time: the last one sent is kept as it came.
			coinLogs_[id] = new List<long[]>();
			for (int n = ReadInt(body, 0), i = 0; i < n; i++) {
				coinLogs_[id].Add(new long[] { ReadLong(body, 4 + i * 16), ReadLong(body, 12 + i * 16) });
			}
			break;
		case "purchase.php:":
			// The purchase's JSON and signature; the answer is how many the player has sent.
			if (!purchases_.ContainsKey(id)) {
				purchases_[id] = new List<byte[]>();
			}
			purchases_[id].Add(body);
			WriteInt(os, purchases_[id].Count);
			break;
		case "payment.php:":
			payments_[id] = body;
			break;
		case "arena_log.php:add":
			arena_.Add(new ArenaLog {
				friendId = id, vsFriendId = Int(q["vs_friendid"]), key = Int(q["key"]), info = q["info"],
				result = Int(q["result"]), myScore = Int(q["my_score"]), vsScore = Int(q["vs_score"]),
				time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), data = body,
			});
			break;
		case "arena_log.php:list":
			// The defender's view of each match against them: the attacker, then the scores the other way round.
			foreach (ArenaLog l in arena_) {
				if (l.vsFriendId == id && l.time >= Int(q["time"])) {
					MemoryStream b = new MemoryStream();
					foreach (int v in new int[] { l.friendId, l.key, l.result, l.vsScore, l.myScore, l.time }) {
						WriteInt(b, v);
					}
					WriteBlock(b, Encoding.UTF8.GetBytes(l.info ?? ""));
					WriteBlock(os, b.ToArray());
				}
			}
			break;
		case "arena_log.php:clear":
			arena_.RemoveAll(l => l.vsFriendId == id);
			break;
		case "arena_log.php:data":
			ArenaLog log = arena_.Find(l => l.vsFriendId == id && l.friendId == Int(q["vs_friendid"]) && l.key == Int(q["key"]));
			if (log != null && log.data != null) {
				os.Write(log.data, 0, log.data.Length);
			}
			break;
		default:
			return null;
		}
		return os.ToArray();
	}

	private static int Int(string s)
	{
		int.TryParse(s, out int v);
		return v;
	}

	private static void WriteInt(Stream os, int v)
	{
		os.Write(new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
	}

	private static void WriteBlock(Stream os, byte[] b)
	{
		WriteInt(os, b.Length);
		os.Write(b, 0, b.Length);
	}

	private static int ReadInt(byte[] b, int at)
	{
		return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
	}

	private static long ReadLong(byte[] b, int at)
	{
		return ((long)ReadInt(b, at) << 32) | (uint)ReadInt(b, at + 4);
	}
}
