// Stand-in for the game's server: a plain HTTP listener on 127.0.0.1 that answers the calls the
// game's client (Server, ServerCram, ServerIAP, the GameMain Network_* calls) makes, from the
// request's own data and its in-memory state, so that the code runs. It is not the real server.
// Billing answers unpaid: a gem purchase with real money is never verified.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer
{
	// answer codes (the client's Server.ErrorCode)
	public const int CODE_SUCCESS = 0;
	public const int CODE_ERROR = 1;
	public const int CODE_MAINTENANCE = 2;
	public const int CODE_AUTHKEY_REGISTERED = 4;
	public const int CODE_AUTHKEY_DIFFERENT = 5;

	public class User
	{
		public int UUID;
		public int HiveId;
		public string SearchID;
		public string AuthKey;
		public string NickName = string.Empty;
		public int PaidGem;
		public int FreeGem;
		public string Birthday = string.Empty;
		public string AdvSaveData = string.Empty;
		public List<int> Items = new List<int>();
		public List<int> Friends = new List<int>();
		public string Fbid = string.Empty;
		public DateTime LastLoginBonus = DateTime.MinValue;
		public List<int> GotRewards = new List<int>();
		public List<string> RewardGuids = new List<string>();
		public List<Dictionary<string, object>> Mails = new List<Dictionary<string, object>>();
		public Dictionary<int, int> EventPoints = new Dictionary<int, int>();
	}

	// state a test may set
	public bool MaintenanceMode;
	public bool ServiceFinished;
	public int StartFreeGem = 0;
	// the adventure menu's answers: the day's login bonus (none when empty) and the gachas on sale
	public List<Dictionary<string, object>> LoginBonus = new List<Dictionary<string, object>>();
	public List<Dictionary<string, object>> Gasha = new List<Dictionary<string, object>>();

	public Dictionary<int, User> Users = new Dictionary<int, User>();
	private readonly object mLock = new object();
	private int mNextUUID = 100001;
	private HttpListener mListener;
	private Thread mThread;

	public string BaseUrl { get; private set; }

	public void Start(int port)
	{
		BaseUrl = "http://127.0.0.1:" + port + "/";
		mListener = new HttpListener();
		mListener.Prefixes.Add(BaseUrl);
		mListener.Start();
		mThread = new Thread(Loop);
		mThread.IsBackground = true;
		mThread.Start();
	}

	public void Stop()
	{
		if (mListener != null)
		{
			mListener.Stop();
			mListener.Close();
			mListener = null;
		}
	}

	private void Loop()
	{
		HttpListener listener = mListener;
		while (listener != null && listener.IsListening)
		{
			HttpListenerContext ctx;
			try
			{
				ctx = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Answer(ctx);
			}
			catch (Exception)
			{
				ctx.Response.StatusCode = 500;
			}
			ctx.Response.Close();
		}
	}

	private void Answer(HttpListenerContext ctx)
	{
		string body;
		using (StreamReader sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
		{
			body = sr.ReadToEnd();
		}
		if (ctx.Request.Headers["X-Body-Crypt"] == "RJ128")
		{
			body = Decrypt(body);
		}
		JsonElement req = JsonDocument.Parse(string.IsNullOrEmpty(body) ? "{}" : body).RootElement;
		Dictionary<string, object> ans;
		lock (mLock)
		{
			ans = Handle(ctx.Request.Url.AbsolutePath.Trim('/'), req);
		}
		if (ans == null)
		{
			ctx.Response.StatusCode = 404;
			return;
		}
		byte[] data = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(ans));
		ctx.Response.ContentType = "application/json";
		ctx.Response.ContentLength64 = data.Length;
		ctx.Response.OutputStream.Write(data, 0, data.Length);
	}

	private Dictionary<string, object> Handle(string api, JsonElement req)
	{
		Dictionary<string, object> ans = new Dictionary<string, object>();
		ans["code"] = CODE_SUCCESS;
		if (api == "maintenance/profile")
		{
			ans["IsMaintenanceMode"] = MaintenanceMode;
			ans["IsServiceFinished"] = ServiceFinished;
			return ans;
		}
		if (api.StartsWith("cram/") || api == "user/devicetoken")
		{
			return ans;
		}
		if (MaintenanceMode)
		{
			ans["code"] = CODE_MAINTENANCE;
			return ans;
		}
		if (api == "user/auth")
		{
			return Auth(req, ans);
		}
		User user;
		Users.TryGetValue(Int(req, "uuid"), out user);
		if (user == null)
		{
			ans["code"] = CODE_ERROR;
			return ans;
		}
		switch (api)
		{
		case "user/nickname/check":
			ans["nickname"] = user.NickName;
			return ans;
		case "user/nickname/edit":
			user.NickName = Str(req, "nickname");
			ans["nickname"] = user.NickName;
			return ans;
		case "game/profile":
			ans["InfoURL"] = new List<string>();
			ans["InfoCount"] = 0;
			ans["InfoDataURL"] = string.Empty;
			ans["MaxLevel"] = 0;
			ans["EnableFriendHelp"] = true;
			return ans;
		case "segment/profile":
		case "game/data":
			return ans;
		case "gem/count":
		case "iap/currency/check":
			ans["mc"] = user.PaidGem;
			ans["sc"] = user.FreeGem;
			return ans;
		case "item/buy":
			{
				// the price comes with the request; free gems are used first
				int price = Int(req, "price");
				if (price < 0 || user.PaidGem + user.FreeGem < price)
				{
					ans["code"] = CODE_ERROR;
				}
				else
				{
					int free = Math.Min(price, user.FreeGem);
					user.FreeGem -= free;
					user.PaidGem -= price - free;
					user.Items.Add(Int(req, "itemid"));
				}
				ans["mc"] = user.PaidGem;
				ans["sc"] = user.FreeGem;
				return ans;
			}
		case "iap/currency/charge":
			// billing answers unpaid: the receipt is never verified
			ans["code"] = CODE_ERROR;
			ans["mc"] = user.PaidGem;
			ans["sc"] = user.FreeGem;
			return ans;
		case "iap/currency/charge/check":
			{
				// nothing was ever paid, so the monthly limit holds; the age comes from the birthday
				int age = Age(user.Birthday);
				int ageType = age < 0 ? 0 : (age < 16 ? 1 : (age < 20 ? 2 : 0));
				ans["result"] = 1;
				ans["limit_result"] = 1;
				ans["age_result"] = 1;
				ans["age_type"] = ageType;
				return ans;
			}
		case "iap/currency/campaign/check":
			ans["campaigns"] = new List<int>();
			return ans;
		case "iap/user/birthday":
			ans["birthday"] = user.Birthday;
			return ans;
		case "iap/user/birthday/register":
			user.Birthday = Str(req, "birthday");
			return ans;
		case "adv/savedata/get":
			ans["data"] = user.AdvSaveData;
			return ans;
		case "adv/master/version":
			ans["version"] = 0;
			return ans;
		case "adv/master/data":
			ans["tables"] = new Dictionary<string, object>();
			return ans;
		case "adv/item/all":
			ans["items"] = new List<int>();
			return ans;
		case "adv/loginbonus/get":
			// once a day per user
			ans["server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			ans["login_bonus"] = user.LastLoginBonus.Date == DateTime.Today ? new List<Dictionary<string, object>>() : LoginBonus;
			user.LastLoginBonus = DateTime.Today;
			return ans;
		case "adv/mail/get":
			ans["mails"] = user.Mails;
			if (Int(req, "all") != 0)
			{
				user.Mails = new List<Dictionary<string, object>>();
			}
			return ans;
		case "adv/gasha/info":
			ans["gasha"] = Gasha;
			return ans;
		case "adv/reward/info":
			{
				List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
				foreach (int id in Ints(req, "rewards"))
				{
					Dictionary<string, object> d = new Dictionary<string, object>();
					d["id"] = id;
					d["can_receive"] = !user.GotRewards.Contains(id);
					list.Add(d);
				}
				ans["rewards"] = list;
				return ans;
			}
		case "adv/reward/set":
			// a resent request (same guid) is not granted twice
			if (!user.RewardGuids.Contains(Str(req, "guid")))
			{
				user.RewardGuids.Add(Str(req, "guid"));
				user.GotRewards.AddRange(Ints(req, "rewards"));
			}
			return ans;
		case "adv/event/point":
			{
				List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
				foreach (int id in Ints(req, "events"))
				{
					int point;
					user.EventPoints.TryGetValue(id, out point);
					Dictionary<string, object> d = new Dictionary<string, object>();
					d["event_id"] = id;
					d["point"] = point;
					list.Add(d);
				}
				ans["points"] = list;
				return ans;
			}
		case "adv/quest/start":
			// クエスト開始の知らせは受けるだけ
			return ans;
		case "map/support/check":
			ans["supports"] = new List<Dictionary<string, object>>();
			return ans;
		case "map/gift/check":
			ans["gifts"] = new List<Dictionary<string, object>>();
			return ans;
		case "map/support/purchase/check":
			// no purchase ever completes, so nothing was bought for anyone
			ans["supports"] = new List<Dictionary<string, object>>();
			return ans;
		case "friend/list":
			{
				List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
				foreach (int id in user.Friends)
				{
					User f;
					if (Users.TryGetValue(id, out f))
					{
						Dictionary<string, object> d = new Dictionary<string, object>();
						d["UUID"] = f.UUID;
						d["HiveId"] = f.HiveId;
						d["Name"] = f.NickName;
						list.Add(d);
					}
				}
				ans["results"] = list;
				return ans;
			}
		case "gift/give":
			// only a friend can be sent a gift
			if (!user.Friends.Contains(Int(req, "target")))
			{
				ans["code"] = CODE_ERROR;
			}
			return ans;
		case "friend/remove":
			{
				int target = Int(req, "target");
				if (target == -1)
				{
					user.Friends.Clear();
				}
				else if (!user.Friends.Remove(target))
				{
					ans["code"] = CODE_ERROR;
				}
				return ans;
			}
		case "friend/sns":
			{
				// stored players whose Facebook id is in the list
				List<string> ids = new List<string>();
				JsonElement arr;
				if (req.TryGetProperty("ids", out arr) && arr.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement id in arr.EnumerateArray()) ids.Add(id.ToString());
				}
				List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
				bool facebook = Str(req, "sns") == "Facebook";
				foreach (User f in Users.Values)
				{
					if (facebook && !string.IsNullOrEmpty(f.Fbid) && ids.Contains(f.Fbid))
					{
						Dictionary<string, object> d = new Dictionary<string, object>();
						d["UUID"] = f.UUID;
						d["Fbid"] = f.Fbid;
						d["Name"] = f.NickName;
						list.Add(d);
					}
				}
				ans["results"] = list;
				return ans;
			}
		}
		return null;
	}

	// a new device gets a new user; a known user must bring its own auth key
	private Dictionary<string, object> Auth(JsonElement req, Dictionary<string, object> ans)
	{
		int uuid = Int(req, "uuid");
		string key = Str(req, "authkey");
		User user;
		if (uuid == 0)
		{
			foreach (User u in Users.Values)
			{
				if (!string.IsNullOrEmpty(key) && u.AuthKey == key)
				{
					ans["code"] = CODE_AUTHKEY_REGISTERED;
					return ans;
				}
			}
			user = new User();
			user.UUID = mNextUUID++;
			user.HiveId = user.UUID;
			user.SearchID = user.UUID.ToString("D9");
			user.AuthKey = key;
			user.FreeGem = StartFreeGem;
			// everyone already here becomes a friend
			foreach (User u in Users.Values)
			{
				u.Friends.Add(user.UUID);
				user.Friends.Add(u.UUID);
			}
			Users[user.UUID] = user;
		}
		else if (!Users.TryGetValue(uuid, out user))
		{
			// this stand-in keeps no state between runs: a saved user comes back with its own id and key
			user = new User();
			user.UUID = uuid;
			user.HiveId = uuid;
			user.SearchID = uuid.ToString("D9");
			user.AuthKey = key;
			mNextUUID = Math.Max(mNextUUID, uuid + 1);
			Users[user.UUID] = user;
		}
		else if (user.AuthKey != key)
		{
			ans["code"] = CODE_AUTHKEY_DIFFERENT;
			return ans;
		}
		ans["uuid"] = user.UUID;
		ans["hiveid"] = user.HiveId;
		ans["searchid"] = user.SearchID;
		ans["is_transfered"] = 0;
		// the transfer id is the search id; the password (16 characters) comes from the user's auth key
		ans["transfer_id"] = user.SearchID;
		ans["transfer_pass"] = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(user.AuthKey ?? string.Empty))).Substring(0, 16);
		return ans;
	}

	private static int Age(string birthday)
	{
		DateTime b;
		if (!DateTime.TryParseExact(birthday, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out b))
		{
			return -1;
		}
		DateTime now = DateTime.Today;
		int age = now.Year - b.Year;
		if (now < b.AddYears(age))
		{
			age--;
		}
		return age;
	}

	private static int Int(JsonElement e, string name)
	{
		JsonElement v;
		if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v))
		{
			if (v.ValueKind == JsonValueKind.Number)
			{
				return (int)v.GetDouble();
			}
			int i;
			if (v.ValueKind == JsonValueKind.String && int.TryParse(v.GetString(), out i))
			{
				return i;
			}
		}
		return 0;
	}

	private static List<int> Ints(JsonElement e, string name)
	{
		List<int> list = new List<int>();
		JsonElement arr;
		if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out arr) && arr.ValueKind == JsonValueKind.Array)
		{
			foreach (JsonElement v in arr.EnumerateArray())
			{
				if (v.ValueKind == JsonValueKind.Number) list.Add((int)v.GetDouble());
			}
		}
		return list;
	}

	private static string Str(JsonElement e, string name)
	{
		JsonElement v;
		if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String)
		{
			return v.GetString();
		}
		return string.Empty;
	}

	// the client encrypts some bodies with its own key setting (GAME_CRYPT_KEY or Data/CryptKey.txt):
	// AES-128-CBC, the IV first, Base64
	private static string Decrypt(string base64)
	{
		string hex = Environment.GetEnvironmentVariable("GAME_CRYPT_KEY");
		if (string.IsNullOrEmpty(hex))
		{
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "CryptKey.txt")))
			{
				string s = line.Trim();
				if (s.Length > 0 && !s.StartsWith("#"))
				{
					hex = s;
					break;
				}
			}
		}
		byte[] src = Convert.FromBase64String(base64);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Convert.FromHexString(hex.Trim());
			byte[] iv = new byte[16];
			Buffer.BlockCopy(src, 0, iv, 0, 16);
			aes.IV = iv;
			using (ICryptoTransform dec = aes.CreateDecryptor())
			{
				return Encoding.UTF8.GetString(dec.TransformFinalBlock(src, 16, src.Length - 16));
			}
		}
	}
}
