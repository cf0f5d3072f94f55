using System;
using System.Collections.Generic;
using System.Net.Http;
using java.io;
using java.lang;
using bririlin.common.cfg;
using bririlin.unity.util;

namespace bririlin.unity.system
{
	/// <summary>
	/// The app's service: its start-up (OnStart on a worker thread, reporting its progress), the
	/// per-frame tick, its parts of the system and game saves, and the game server's CGIs at
	/// Config.URL_SERVER, reached with the user id that friend registration got from the server.
	/// A save part is the flag word, (system part only) the user id, then the hooks' blocks; the
	/// flag word tells Check which optional blocks the part holds.
	/// </summary>
	public abstract class BririlinBase
	{
		// The install blocks this build writes: bit 0 in the system save, bit 21 in the game save.
		private const int SAVE_FLAGS = 0x200001;
		private const string LOGIN_CGI = "login.php";
		private const string VERSION_CGI = "version.php";
		private const string COINLOG_CGI = "coin_log.php";

		private static readonly HttpClient http_ = new HttpClient();

		protected static BririlinBase instance_;

		public int appliVersion_ = Config.APPLI_VERSION;
		protected bool login_;
		/// <summary>Whether start-up has finished (OnStart reached 100).</summary>
		public volatile bool start_;
		/// <summary>Whether Init has run: a service that GetInstance makes after Finish has loaded nothing.</summary>
		public bool init_;
		private int flags_;
		private int userId_;

		protected BririlinBase()
		{
		}

		public void Init()
		{
			init_ = true;
			OnInit();
		}

		/// <summary>Runs OnStart on a worker thread, as it may wait for the player.</summary>
		public void Start()
		{
			new JThread(delegate() {
				try {
					OnStart();
				} catch (Exception e) {
					Log.Info(e);
				}
			}).Start();
		}

		/// <summary>Start-up is finished, and Update starts its work, when this reaches 100.</summary>
		protected void SetOnStartProgress(int percent)
		{
			Log.Info("[service] start-up " + percent + "%");
			start_ = percent >= 100;
		}

		protected virtual void OnInit()
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual void Update()
		{
		}

		/// <summary>The end of the app: the next GetInstance makes a new service.</summary>
		public virtual void Finish()
		{
			login_ = false;
			instance_ = null;
		}

		public virtual void Save()
		{
		}

		public virtual void SaveAll()
		{
		}

		public virtual void OnSaveGameBegin()
		{
		}

		public virtual void OnSaveGameEnd()
		{
		}

		/// <summary>The service's part of the system save.</summary>
		public byte[] Write()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, SAVE_FLAGS);
			StreamUtil.WriteInt(os, userId_);
			OnWrite(os);
			return os.ToByteArray();
		}

		public void Load(byte[] data)
		{
			ByteArrayInputStream stream = new ByteArrayInputStream(data);
			flags_ = StreamUtil.ReadInt(stream);
			userId_ = StreamUtil.ReadInt(stream);
			login_ = false;
			OnLoad(stream);
		}

		/// <summary>The service's part of a game save.</summary>
		public byte[] WriteGame()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, SAVE_FLAGS);
			OnWriteGame(os);
			return os.ToByteArray();
		}

		public void LoadGame(byte[] data)
		{
			ByteArrayInputStream stream = new ByteArrayInputStream(data);
			flags_ = StreamUtil.ReadInt(stream);
			OnLoadGame(stream);
		}

		public void NewGame(bool take)
		{
			OnNewGame(take);
		}

		/// <summary>Whether the save part being loaded has all these flag bits.</summary>
		public bool Check(int flagBits)
		{
			return (flags_ & flagBits) == flagBits;
		}

		protected virtual void OnLoad(InputStream stream)
		{
		}

		protected virtual void OnWrite(OutputStream os)
		{
		}

		protected virtual void OnNewGame(bool take)
		{
		}

		protected virtual void OnLoadGame(InputStream stream)
		{
		}

		protected virtual void OnWriteGame(OutputStream os)
		{
		}

		public bool CheckUserId()
		{
			return userId_ > 0;
		}

		public int GetUserIdInt()
		{
			return userId_;
		}

		public string GetFriendId()
		{
			return userId_.ToString();
		}

		/// <summary>Takes the user id the server gave at registration; the next connection logs in with it.</summary>
		public void SetUserId(int id)
		{
			login_ = login_ && id == userId_;
			userId_ = id;
		}

		/// <summary>One query parameter; Connect turns the first "&amp;" into "?".</summary>
		public string MakeQuery(string name, string value)
		{
			return "&" + name + "=" + Uri.EscapeDataString(value ?? string.Empty);
		}

		public string MakeQuery(string name, int value)
		{
			return MakeQuery(name, value.ToString());
		}

		/// <summary>The newest version on the server, asked by every install; when it can't be had this build counts as newest.</summary>
		public int GetLatestVersion()
		{
			byte[] reply = Connect(VERSION_CGI + MakeQuery("friendid", GetFriendId()));
			return reply == null || reply.Length < 4 ? appliVersion_ : StreamUtil.ReadInt(new ByteArrayInputStream(reply));
		}

		/// <summary>Sends the coin changes, each {time in ms, signed change}; with skipEmpty, no changes send nothing.</summary>
		public void SendCoinLog(long[][] records, bool skipEmpty)
		{
			if (!CheckUserId() || (skipEmpty && records.Length == 0)) {
				return;
			}
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, records.Length);
			foreach (long[] record in records) {
				StreamUtil.WriteLong(os, record[0]);
				StreamUtil.WriteLong(os, record[1]);
			}
			Connect(COINLOG_CGI + MakeQuery("friendid", GetFriendId()), os.ToByteArray());
		}

		/// <summary>The body of the reply, or null when the connection fails.</summary>
		public byte[] Connect(string cgi)
		{
			return Connect(cgi, null);
		}

		public byte[] Connect(string cgi, byte[] send)
		{
			byte[][] blocks = Connect(cgi, send, false, false);
			return blocks == null ? null : blocks[0];
		}

		/// <summary>
		/// Posts send (or gets, when null) to the CGI. With split the reply is cut into its
		/// length-prefixed blocks, otherwise it is the one element. A failed connection throws
		/// with throwError, and gives null without it.
		/// </summary>
		public byte[][] Connect(string cgi, byte[] send, bool split, bool throwError)
		{
			Connected(cgi, send, split);
			try {
				byte[] body = Request(cgi, send);
				if (!split) {
					return new byte[][] { body };
				}
				List<byte[]> blocks = new List<byte[]>();
				ByteArrayInputStream stream = new ByteArrayInputStream(body);
				while (stream.Available() > 0) {
					blocks.Add(StreamUtil.Read(stream));
				}
				return blocks.ToArray();
			} catch (Exception e) {
				if (throwError) {
					throw;
				}
				Log.Info(e.Message);
				return null;
			}
		}

		/// <summary>A connection starts: the first one with a user id logs in.</summary>
		protected virtual void Connected(string cgi, byte[] send, bool split)
		{
			if (login_ || !CheckUserId()) {
				return;
			}
			try {
				byte[] reply = Request(LOGIN_CGI + MakeQuery("friendid", GetFriendId()), null);
				login_ = reply.Length >= 4 && StreamUtil.ReadInt(new ByteArrayInputStream(reply)) == 1;
			} catch (Exception e) {
				Log.Info(e.Message);
			}
		}

		private static byte[] Request(string cgi, byte[] send)
		{
			int firstParam = cgi.IndexOf('&');
			if (firstParam >= 0 && cgi.IndexOf('?') < 0) {
				cgi = cgi.Substring(0, firstParam) + "?" + cgi.Substring(firstParam + 1);
			}
			if (string.IsNullOrEmpty(Config.URL_SERVER)) {
				throw new InvalidOperationException("no game server set");
			}
			HttpRequestMessage req = new HttpRequestMessage(send == null ? HttpMethod.Get : HttpMethod.Post, Config.URL_SERVER + cgi);
			if (send != null) {
				req.Content = new ByteArrayContent(send);
			}
			HttpResponseMessage res = http_.Send(req);
			res.EnsureSuccessStatusCode();
			return res.Content.ReadAsByteArrayAsync().Result;
		}
	}
}
