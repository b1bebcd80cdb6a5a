// Stand-in for the game's server (not the real one): an HttpListener on the loopback that answers
// what HttpManager, CheckShopNode, CheckSummonNode and PurchaseController ask for, from state kept
// per member in server.json in the save folder (written on every change, read on start). Every
// answer carries X-HTTP-STATUS with its status line (PurchaseController reads it). Paths:
//   POST /member/login      [member_id]                    -> {"member_id"}  (a new id when none is given; an id the
//                                                             server does not know is registered again)
//   GET  /time/timestamp                                   -> [unix time of the game's clock]
//   GET  /version/check     app_version                    -> {"app_version", "data_version", "force_update" 0|1}
//   GET  /master/data                                      -> data/master.json as it is
//   GET  /gold/get_gold     member_id                      -> {"t_member_id", "gold", "created", "modified"}
//   POST /gold/update       member_id, point, type, id     -> the same; 409 when the gold would go below zero
//   GET  /gold/android                                     -> products, as PurchaseController's Gold class
//   POST /payment/android   member_id; JSON {product_id, transaction_id, receipt, cert}
//                                                          -> 200 gold added once; 403 unknown product or bad receipt; 409 already paid
//   POST /ranking/start     member_id                      -> {"member_id", "start", "stage", "rein"}
//   POST /ranking/stage     member_id, stage               -> the same
//   POST /ranking/rein      member_id, rein                -> the same
//   POST /sns/share         member_id, type, msg, image (file) -> {"share_id"}; the post is kept (Shares)
// member_id comes from the query string or from a form field.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	/// <summary>One SNS post the server has received.</summary>
	public class SharePost
	{
		public string MemberId;
		public int Type;
		public string Message;
		public string FileName;
		public byte[] Image;
	}

	public class Server
	{
		class Member
		{
			public string Id;
			public int Gold;
			public DateTime Created;
			public DateTime Modified;
			public int Start;
			public int Stage;
			public int Rein;
		}

		// what the server keeps (server.json)
		class State
		{
			public Dictionary<string, Member> Members = new Dictionary<string, Member>();
			public HashSet<string> PaidTransactions = new HashSet<string>();
			public List<SharePost> Shares = new List<SharePost>();
			public int LastMemberId;
			public long Clock;
		}

		// 課金アイテム (PurchaseController の Gold クラスの形)
		static readonly Dictionary<string, string>[] products = new[]
		{
			Product("1", "金貨100枚", "金貨を100枚獲得", "gold_100", "120", "100", "1"),
			Product("2", "金貨550枚", "金貨を550枚獲得 (50枚おまけ)", "gold_550", "600", "550", "2"),
			Product("3", "金貨1200枚", "金貨を1200枚獲得 (200枚おまけ)", "gold_1200", "1200", "1200", "3"),
			Product("4", "金貨2600枚", "金貨を2600枚獲得 (600枚おまけ)", "gold_2600", "2400", "2600", "4"),
		};

		// 会員ごとの処理
		static readonly HashSet<string> memberPaths = new HashSet<string>
		{
			"/gold/get_gold", "/gold/update", "/payment/android", "/ranking/start", "/ranking/stage", "/ranking/rein", "/sns/share",
		};

		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, IncludeFields = true };

		readonly object gate = new object();
		readonly HttpListener listener;
		readonly Thread thread;
		readonly string masterJson;
		readonly string masterAppVersion;
		readonly string dataVersion;
		readonly string statePath;
		readonly Func<double> elapsed;
		readonly long clockStart;

		readonly State state;
		string requiredAppVersion;

		/// <summary>The URL the server listens on, ending with "/".</summary>
		public string BaseUrl { get; }

		/// <summary>The app version the server requires (from master.json until set); an older app is told to force-update.</summary>
		public string RequiredAppVersion
		{
			get { lock (gate) return requiredAppVersion; }
			set { lock (gate) requiredAppVersion = value; }
		}

		/// <summary>Starts a server on baseUrl (e.g. "http://localhost:50080") with the data kept in dataDir.
		/// elapsed gives the seconds of the game's clock since this start: the server's time is that on top
		/// of the time reached at the end of the last run in dataDir, and never behind the real clock.</summary>
		public static Server Start(string baseUrl, string dataDir, Func<double> elapsed)
		{
			string url = baseUrl.Trim();
			if (!url.EndsWith("/")) url += "/";
			return new Server(url, Path.Combine(dataDir, "server.json"), elapsed);
		}

		Server(string url, string statePath, Func<double> elapsed)
		{
			BaseUrl = url;
			this.statePath = statePath;
			this.elapsed = elapsed;
			masterJson = File.ReadAllText(FindMaster());
			using (JsonDocument doc = JsonDocument.Parse(masterJson))
			{
				masterAppVersion = doc.RootElement.GetProperty("app_version").GetString();
				dataVersion = doc.RootElement.GetProperty("data_version").GetString();
			}
			requiredAppVersion = masterAppVersion;
			state = File.Exists(statePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(statePath), jsonOptions) : new State();
			clockStart = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeSeconds(), state.Clock);
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		static string FindMaster()
		{
			string[] dirs = { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(Server).Assembly.Location) };
			foreach (string dir in dirs)
			{
				if (string.IsNullOrEmpty(dir)) continue;
				string path = Path.Combine(dir, "data", "master.json");
				if (File.Exists(path)) return path;
			}
			throw new FileNotFoundException("data/master.json not found beside the GameServer assembly");
		}

		/// <summary>Stops listening and keeps the time reached.</summary>
		public void Stop()
		{
			try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
			thread.Join(2000);
			lock (gate) Save();
		}

		long Now()
		{
			return clockStart + (long)elapsed();
		}

		void Save()
		{
			state.Clock = Now();
			File.WriteAllText(statePath, JsonSerializer.Serialize(state, jsonOptions));
		}

		/// <summary>A member's premium gold (0 for an unknown member).</summary>
		public int GetGold(string memberId)
		{
			lock (gate) return state.Members.TryGetValue(memberId ?? "", out Member m) ? m.Gold : 0;
		}

		/// <summary>Sets a member's premium gold, registering the member if needed.</summary>
		public void SetGold(string memberId, int gold)
		{
			lock (gate)
			{
				Member m = GetOrAddMember(memberId);
				m.Gold = gold;
				m.Modified = DateTime.UtcNow;
				Save();
			}
		}

		/// <summary>The SNS posts received so far, oldest first.</summary>
		public List<SharePost> Shares
		{
			get { lock (gate) return new List<SharePost>(state.Shares); }
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					return; // stopped
				}
				try
				{
					Handle(ctx);
					// what a POST changed is kept
					if (ctx.Request.HttpMethod == "POST") lock (gate) Save();
				}
				catch (Exception e)
				{
					try { Send(ctx.Response, 500, new Dictionary<string, object> { { "error", e.Message } }); } catch (Exception) { }
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			HttpListenerResponse res = ctx.Response;
			string path = req.Url.AbsolutePath.TrimEnd('/');
			bool post = req.HttpMethod == "POST";
			RequestData data = RequestData.Read(req);

			switch (path)
			{
				case "/member/login":
					if (!post) { Send(res, 405, null); return; }
					Login(res, data);
					return;
				case "/time/timestamp":
					Send(res, 200, new long[] { Now() });
					return;
				case "/version/check":
					CheckVersion(res, data);
					return;
				case "/master/data":
					SendText(res, 200, masterJson);
					return;
				case "/gold/android":
					List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
					foreach (Dictionary<string, string> p in products)
					{
						if (p["del_flg"] == "0") list.Add(p);
					}
					Send(res, 200, list);
					return;
			}

			if (!memberPaths.Contains(path))
			{
				Send(res, 404, null);
				return;
			}
			lock (gate)
			{
				Member member = null;
				string memberId = data.Get("member_id");
				if (memberId != null) state.Members.TryGetValue(memberId, out member);
				if (member == null)
				{
					Send(res, 403, new Dictionary<string, object> { { "error", "unknown member" } });
					return;
				}
				if (path != "/gold/get_gold" && !post) { Send(res, 405, null); return; }

				switch (path)
				{
					case "/gold/get_gold":
						Send(res, 200, GoldOf(member));
						return;
					case "/gold/update":
						UpdateGold(res, data, member);
						return;
					case "/payment/android":
						Payment(res, data, member);
						return;
					case "/ranking/start":
						member.Start++;
						Send(res, 200, RankingOf(member));
						return;
					case "/ranking/stage":
					case "/ranking/rein":
						string key = path == "/ranking/stage" ? "stage" : "rein";
						if (!int.TryParse(data.Get(key), out int value)) { Send(res, 400, null); return; }
						if (key == "stage") member.Stage = Math.Max(member.Stage, value);
						else member.Rein = Math.Max(member.Rein, value);
						Send(res, 200, RankingOf(member));
						return;
					case "/sns/share":
						Share(res, data, member);
						return;
				}
			}
		}

		void Login(HttpListenerResponse res, RequestData data)
		{
			lock (gate)
			{
				string id = data.Get("member_id");
				if (string.IsNullOrEmpty(id))
				{
					do { state.LastMemberId++; } while (state.Members.ContainsKey(state.LastMemberId.ToString()));
					id = state.LastMemberId.ToString();
				}
				GetOrAddMember(id);
				Send(res, 200, new Dictionary<string, object> { { "member_id", id } });
			}
		}

		Member GetOrAddMember(string id)
		{
			if (!state.Members.TryGetValue(id, out Member m))
			{
				m = new Member { Id = id, Created = DateTime.UtcNow, Modified = DateTime.UtcNow };
				state.Members.Add(id, m);
				if (int.TryParse(id, out int n) && n > state.LastMemberId) state.LastMemberId = n;
			}
			return m;
		}

		void CheckVersion(HttpListenerResponse res, RequestData data)
		{
			string required = RequiredAppVersion;
			bool force = !Version.TryParse(data.Get("app_version") ?? "", out Version app)
				|| app < Version.Parse(required);
			Send(res, 200, new Dictionary<string, object>
			{
				{ "app_version", required },
				{ "data_version", dataVersion },
				{ "force_update", force ? 1 : 0 },
			});
		}

		void UpdateGold(HttpListenerResponse res, RequestData data, Member member)
		{
			if (!int.TryParse(data.Get("point"), out int point) || !int.TryParse(data.Get("type"), out int _))
			{
				Send(res, 400, GoldOf(member));
				return;
			}
			// 0枚未満にはしない
			if ((long)member.Gold + point < 0)
			{
				Send(res, 409, GoldOf(member));
				return;
			}
			member.Gold += point;
			member.Modified = DateTime.UtcNow;
			Send(res, 200, GoldOf(member));
		}

		void Payment(HttpListenerResponse res, RequestData data, Member member)
		{
			string productId = null, transactionId = null, receipt = null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(data.Body))
				{
					productId = Str(doc.RootElement, "product_id");
					transactionId = Str(doc.RootElement, "transaction_id");
					receipt = Str(doc.RootElement, "receipt");
				}
			}
			catch (JsonException) { }

			Dictionary<string, string> product = Array.Find(products, p => p["product_id"] == productId && p["del_flg"] == "0");
			if (product == null || string.IsNullOrEmpty(transactionId) || !ReceiptNames(receipt, productId, transactionId))
			{
				Send(res, 403, new Dictionary<string, object> { { "error", "invalid purchase" } });
				return;
			}
			if (state.PaidTransactions.Contains(transactionId))
			{
				Send(res, 409, new Dictionary<string, object> { { "error", "already paid" } });
				return;
			}
			state.PaidTransactions.Add(transactionId);
			member.Gold += int.Parse(product["num"]);
			member.Modified = DateTime.UtcNow;
			Send(res, 200, GoldOf(member));
		}

		// receipt = base64 of the purchase's originalJson, which names the product (and the order)
		static bool ReceiptNames(string receipt, string productId, string transactionId)
		{
			if (string.IsNullOrEmpty(receipt)) return false;
			try
			{
				string json = Encoding.UTF8.GetString(Convert.FromBase64String(receipt));
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					if (Str(doc.RootElement, "productId") != productId) return false;
					string orderId = Str(doc.RootElement, "orderId");
					return orderId == null || orderId == transactionId;
				}
			}
			catch (FormatException) { return false; }
			catch (JsonException) { return false; }
			catch (InvalidOperationException) { return false; }
		}

		void Share(HttpListenerResponse res, RequestData data, Member member)
		{
			string msg = data.Get("msg");
			if (msg == null || !int.TryParse(data.Get("type"), out int type))
			{
				Send(res, 400, null);
				return;
			}
			SharePost post = new SharePost { MemberId = member.Id, Type = type, Message = msg };
			if (data.Files.TryGetValue("image", out RequestData.FilePart file))
			{
				post.FileName = file.FileName;
				post.Image = file.Data;
			}
			state.Shares.Add(post);
			Send(res, 200, new Dictionary<string, object> { { "share_id", state.Shares.Count } });
		}

		static string Str(JsonElement obj, string name)
		{
			if (obj.ValueKind != JsonValueKind.Object || !obj.TryGetProperty(name, out JsonElement e)) return null;
			return e.ValueKind == JsonValueKind.String ? e.GetString() : (e.ValueKind == JsonValueKind.Null ? null : e.GetRawText());
		}

		static Dictionary<string, string> GoldOf(Member m)
		{
			return new Dictionary<string, string>
			{
				{ "t_member_id", m.Id },
				{ "gold", m.Gold.ToString() },
				{ "created", m.Created.ToString("yyyy-MM-dd HH:mm:ss") },
				{ "modified", m.Modified.ToString("yyyy-MM-dd HH:mm:ss") },
			};
		}

		static Dictionary<string, object> RankingOf(Member m)
		{
			return new Dictionary<string, object> { { "member_id", m.Id }, { "start", m.Start }, { "stage", m.Stage }, { "rein", m.Rein } };
		}

		static Dictionary<string, string> Product(string id, string name, string description, string productId, string price, string num, string sort)
		{
			return new Dictionary<string, string>
			{
				{ "id", id }, { "os_type", "android" }, { "name", name }, { "description", description },
				{ "product_id", productId }, { "price", price }, { "num", num }, { "sort", sort }, { "del_flg", "0" },
			};
		}

		static void Send(HttpListenerResponse res, int status, object body)
		{
			SendText(res, status, JsonSerializer.Serialize(body ?? new Dictionary<string, object>(), jsonOptions));
		}

		static void SendText(HttpListenerResponse res, int status, string text)
		{
			string reason = status switch
			{
				200 => "OK",
				400 => "Bad Request",
				403 => "Forbidden",
				404 => "Not Found",
				405 => "Method Not Allowed",
				409 => "Conflict",
				_ => "Internal Server Error",
			};
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			res.StatusCode = status;
			res.StatusDescription = reason;
			res.Headers["X-HTTP-STATUS"] = "HTTP/1.1 " + status + " " + reason;
			res.ContentType = "application/json; charset=utf-8";
			res.ContentLength64 = bytes.Length;
			res.OutputStream.Write(bytes, 0, bytes.Length);
			res.OutputStream.Close();
		}
	}
}
