// Stand-in for the game's server: a plain HTTP listener on 127.0.0.1 that answers the calls the
// game's client (Server, ServerCram, ServerIAP, the GameMain Network_* calls) makes, from the
// request's own data, its users' state and what it is given to offer, so that the code runs. It is
// not the real server. What it offers (notices, adventure settings, gem packs and shop sales on sale,
// campaigns, the login bonus of each day, gachas, items' prices, wallpapers, other players) comes from the plain data file GameServerData.json beside it; the users'
// state lives in memory and, when SaveFile is set, in that file between runs.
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
		public int LoginBonusDays;
		public bool TutorialGashaDrawn;
		public List<int> GotRewards = new List<int>();
		public List<string> RewardGuids = new List<string>();
		public List<Dictionary<string, object>> Mails = new List<Dictionary<string, object>>();
		// gifts friends gave, kept until this user's next gift check
		public List<Dictionary<string, object>> Gifts = new List<Dictionary<string, object>>();
		public Dictionary<int, int> EventPoints = new Dictionary<int, int>();
		// when the user was made and last signed in (UNIX seconds), the stage reached and the icon shown to friends
		public long Created;
		public long LastVisit;
		public int Level;
		public int IconID;
		public int IconLevel;
	}

	// state a test may set
	public bool MaintenanceMode;
	public bool ServiceFinished;
	public int StartFreeGem = 0;

	// the users' state is kept in this file between runs (none when null)
	public string SaveFile;
	// the data file (GameServerData.json beside the server when null)
	public string DataFile;

	public Dictionary<int, User> Users = new Dictionary<int, User>();
	// the data file, and the other players it lists (everyone's friends)
	private JsonElement mData;
	private Dictionary<int, User> mPlayers = new Dictionary<int, User>();
	private static readonly JsonSerializerOptions SAVE_OPTIONS = new JsonSerializerOptions { IncludeFields = true };
	private readonly object mLock = new object();
	private int mNextUUID = 100001;
	private readonly Random mRandom = new Random();
	private HttpListener mListener;
	private Thread mThread;

	public string BaseUrl { get; private set; }

	public void Start(int port)
	{
		BaseUrl = "http://127.0.0.1:" + port + "/";
		// {BaseUrl} in the data file is this server
		mData = JsonDocument.Parse(File.ReadAllText(DataFile ?? Path.Combine(AppContext.BaseDirectory, "GameServerData.json")).Replace("{BaseUrl}", BaseUrl)).RootElement;
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		foreach (JsonElement p in List(mData, "Players"))
		{
			User f = new User { UUID = Int(p, "UUID"), HiveId = Int(p, "UUID"), NickName = Str(p, "Name"), Level = Int(p, "Level"), IconID = Int(p, "IconID"), IconLevel = Int(p, "IconLevel") };
			f.LastVisit = now - Int(p, "VisitDays") * 86400L;
			mPlayers[f.UUID] = f;
		}
		if (SaveFile != null && File.Exists(SaveFile))
		{
			Users = JsonSerializer.Deserialize<Dictionary<int, User>>(File.ReadAllText(SaveFile), SAVE_OPTIONS);
			foreach (int id in Users.Keys) mNextUUID = Math.Max(mNextUUID, id + 1);
		}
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
			// each request on its own thread: a stalled one holds up no other
			ThreadPool.QueueUserWorkItem(Serve, ctx);
		}
	}

	private void Serve(object a_ctx)
	{
		HttpListenerContext ctx = (HttpListenerContext)a_ctx;
		try
		{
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
		catch (Exception)
		{
			// the listener was stopped while answering
		}
	}

	private void Answer(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath.Trim('/');
		if (ctx.Request.HttpMethod == "GET")
		{
			// a notice page the game profile links to
			foreach (JsonElement n in List(mData, "Notices"))
			{
				if (Str(n, "Page") == path)
				{
					Write(ctx, "text/html", Str(n, "Text"));
					return;
				}
			}
			// the banners and wallpapers it links are blank images
			if ((path.StartsWith("banner/") || path.StartsWith("wallpaper/")) && path.EndsWith(".png"))
			{
				byte[] png = new UnityEngine.Texture2D(600, 200).EncodeToPNG();
				ctx.Response.ContentType = "image/png";
				ctx.Response.OutputStream.Write(png, 0, png.Length);
				return;
			}
			ctx.Response.StatusCode = 404;
			return;
		}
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
			ans = Handle(path, req);
			if (SaveFile != null)
			{
				// written whole, then put in place: a server started on the file meanwhile never reads it half written
				File.WriteAllText(SaveFile + ".tmp", JsonSerializer.Serialize(Users, SAVE_OPTIONS));
				File.Move(SaveFile + ".tmp", SaveFile, true);
			}
		}
		if (ans == null)
		{
			ctx.Response.StatusCode = 404;
			return;
		}
		Write(ctx, "application/json", JsonSerializer.Serialize(ans));
	}

	private static void Write(HttpListenerContext ctx, string a_type, string a_text)
	{
		byte[] data = Encoding.UTF8.GetBytes(a_text);
		ctx.Response.ContentType = a_type;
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
			{
				// the data file's notices, as pages of this server
				List<string> urls = new List<string>();
				foreach (JsonElement n in List(mData, "Notices")) urls.Add(BaseUrl + Str(n, "Page"));
				ans["InfoURL"] = urls;
				ans["InfoCount"] = urls.Count;
				ans["InfoDataURL"] = string.Empty;
				ans["MaxLevel"] = Int(mData, "MaxLevel");
				ans["EnableFriendHelp"] = true;
				ans["AdvSettings"] = mData.GetProperty("AdvSettings");
				return ans;
			}
		case "segment/profile":
			// the gem packs and shop sales on sale, each for its days from the user's start
			ans["IAPSaleList"] = Sales(List(mData, "GemPacks"), user.Created);
			ans["ShopItemList"] = Sales(List(mData, "ShopSales"), user.Created);
			ans["RoadBlockItem"] = Int(mData, "RoadBlockItem");
			ans["ContinueItemList"] = mData.GetProperty("ContinueItemList");
			return ans;
		case "game/data":
			return ans;
		case "gem/count":
		case "iap/currency/check":
			ans["mc"] = user.PaidGem;
			ans["sc"] = user.FreeGem;
			return ans;
		case "item/buy":
			{
				// the price comes with the request
				if (!Spend(user, Int(req, "price")))
				{
					ans["code"] = CODE_ERROR;
				}
				else
				{
					user.Items.Add(Int(req, "itemid"));
				}
				ans["mc"] = user.PaidGem;
				ans["sc"] = user.FreeGem;
				return ans;
			}
		case "iap/sub-currency/reward/set":
		case "iap/sub-currency/set":
			// a gem accessory's gems (or the debug page's), given as free gems
			user.FreeGem += Int(req, "quantity");
			ans["mc"] = user.PaidGem;
			ans["sc"] = user.FreeGem;
			return ans;
		case "iap/sub-currency/reward/check":
			// given at once by reward/set, so none is left to receive
			ans["count"] = 0;
			return ans;
		case "iap/sub-currency/check":
			// free gems are given at once, so none wait to be reflected
			ans["targets"] = new List<int>();
			return ans;
		case "iap/sub-currency/charge":
			// nothing waits to be reflected (see sub-currency/check): only an empty list is right
			if (List(req, "targets").Count > 0)
			{
				ans["code"] = CODE_ERROR;
			}
			ans["mc"] = user.PaidGem;
			ans["sc"] = user.FreeGem;
			return ans;
		case "iap/currency/spend":
			{
				// the item's price from the data file, taken from the user's gems
				JsonElement item = List(mData, "SpendItems").Find(e => Int(e, "itemid") == Int(req, "itemid"));
				if (item.ValueKind != JsonValueKind.Object || !Spend(user, Int(item, "price")))
				{
					ans["code"] = CODE_ERROR;
				}
				ans["mc"] = user.PaidGem;
				ans["sc"] = user.FreeGem;
				return ans;
			}
		case "wallpaper/get":
			// a wallpaper the data file lists, as a page of this server (a blank image); none for another serial
			if (List(mData, "WallPapers").Exists(e => e.GetString() == Str(req, "serial")))
			{
				ans["url"] = BaseUrl + "wallpaper/" + Str(req, "serial") + ".png";
			}
			return ans;
		case "iap/currency/charge":
		case "iap/currency/campaign/charge":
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
			{
				// the campaigns still running for this user, their banners on this server
				List<int> ids = new List<int>();
				List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
				foreach (JsonElement c in List(mData, "Campaigns"))
				{
					Dictionary<string, object> d = Sale(c, user.Created);
					long end = (long)d["EndTime"];
					if (end == 0 || DateTimeOffset.UtcNow.ToUnixTimeSeconds() < end)
					{
						ids.Add(Int(c, "CampaignID"));
						d["ImageURL"] = BaseUrl + Str(c, "ImageURL");
						data.Add(d);
					}
				}
				ans["campaigns"] = ids;
				ans["campaign_data"] = data;
				return ans;
			}
		case "iap/user/birthday":
			ans["birthday"] = user.Birthday;
			return ans;
		case "iap/user/birthday/register":
			user.Birthday = Str(req, "birthday");
			return ans;
		case "iap/currency/campaign/unset":
			// the debug page's reset: no campaign purchase is ever recorded, so nothing to clear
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
			ans["items"] = user.Items;
			return ans;
		case "adv/loginbonus/get":
			{
				// once a day per user: the data file's next day of bonuses, from the first again after the last
				ans["server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				List<JsonElement> days = List(mData, "LoginBonus");
				List<JsonElement> bonus = new List<JsonElement>();
				if (user.LastLoginBonus.Date != DateTime.Today && days.Count > 0)
				{
					bonus.AddRange(days[user.LoginBonusDays++ % days.Count].EnumerateArray());
				}
				ans["login_bonus"] = bonus;
				user.LastLoginBonus = DateTime.Today;
				return ans;
			}
		case "adv/mail/get":
			ans["mails"] = user.Mails;
			if (Int(req, "all") != 0)
			{
				user.Mails = new List<Dictionary<string, object>>();
			}
			return ans;
		case "adv/gasha/info":
			// the data file's gachas, their banners on this server; a tutorial gacha until the user has drawn it
			ans["gasha"] = List(mData, "Gasha").FindAll(e => Str(e, "category") != "tutorial" || !user.TutorialGashaDrawn);
			return ans;
		case "adv/gasha/play":
			{
				// one of the gacha's characters for its price in gems; an unknown gacha gives nothing
				JsonElement g = List(mData, "Gasha").Find(e => Int(e, "id") == Int(req, "gasha_id"));
				List<int> pool = Ints(g, "Characters");
				if (pool.Count == 0 || !Spend(user, Int(g, "price")))
				{
					ans["code"] = CODE_ERROR;
				}
				else
				{
					ans["characters"] = new List<int> { pool[mRandom.Next(pool.Count)] };
					user.TutorialGashaDrawn |= Str(g, "category") == "tutorial";
				}
				ans["mc"] = user.PaidGem;
				ans["sc"] = user.FreeGem;
				return ans;
			}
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
			// the gifts given since the last check, handed over once
			ans["gifts"] = user.Gifts;
			user.Gifts = new List<Dictionary<string, object>>();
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
					if (Users.TryGetValue(id, out f) || mPlayers.TryGetValue(id, out f))
					{
						Dictionary<string, object> d = new Dictionary<string, object>();
						d["UUID"] = f.UUID;
						d["HiveId"] = f.HiveId;
						d["Name"] = f.NickName;
						d["Level"] = f.Level;
						d["IconID"] = f.IconID;
						d["IconLevel"] = f.IconLevel;
						d["UpdateTimeEpoch"] = f.LastVisit;
						list.Add(d);
					}
				}
				ans["results"] = list;
				return ans;
			}
		case "gift/give":
			{
				// only a friend can be sent a gift; it is kept on the friend (one this server holds) until their gift check
				User to;
				if (!user.Friends.Contains(Int(req, "target")))
				{
					ans["code"] = CODE_ERROR;
					return ans;
				}
				if (!Users.TryGetValue(Int(req, "target"), out to) && !mPlayers.TryGetValue(Int(req, "target"), out to))
				{
					return ans;
				}
				Dictionary<string, object> gift = new Dictionary<string, object>();
				gift["FromID"] = user.UUID;
				gift["IconID"] = user.IconID;
				gift["Message"] = Str(req, "message");
				gift["ItemCategory"] = Int(req, "category");
				gift["ItemKind"] = Int(req, "kind");
				gift["ItemID"] = Int(req, "item");
				gift["Quantity"] = Int(req, "quantity");
				to.Gifts.Add(gift);
				return ans;
			}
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
				foreach (JsonElement id in List(req, "ids")) ids.Add(id.ToString());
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
			user = NewUser(mNextUUID++, key);
			user.FreeGem = StartFreeGem;
		}
		else if (!Users.TryGetValue(uuid, out user))
		{
			// a saved user this stand-in has not kept (no SaveFile) comes back with its own id and key
			user = NewUser(uuid, key);
			mNextUUID = Math.Max(mNextUUID, uuid + 1);
		}
		else if (user.AuthKey != key)
		{
			ans["code"] = CODE_AUTHKEY_DIFFERENT;
			return ans;
		}
		user.LastVisit = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		ans["uuid"] = user.UUID;
		ans["hiveid"] = user.HiveId;
		ans["searchid"] = user.SearchID;
		ans["is_transfered"] = 0;
		// the transfer id is the search id; the password (16 characters) comes from the user's auth key
		ans["transfer_id"] = user.SearchID;
		ans["transfer_pass"] = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(user.AuthKey ?? string.Empty))).Substring(0, 16);
		return ans;
	}

	// a user; everyone already here and the data file's players become friends
	private User NewUser(int a_uuid, string a_key)
	{
		User user = new User();
		user.UUID = a_uuid;
		user.HiveId = a_uuid;
		user.SearchID = a_uuid.ToString("D9");
		user.AuthKey = a_key;
		user.Created = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		foreach (User u in Users.Values)
		{
			u.Friends.Add(user.UUID);
			user.Friends.Add(u.UUID);
		}
		user.Friends.AddRange(mPlayers.Keys);
		Users[user.UUID] = user;
		return user;
	}

	// takes a_price gems, free ones first; false (nothing taken) when the user has too few
	private static bool Spend(User user, int a_price)
	{
		if (a_price < 0 || user.PaidGem + user.FreeGem < a_price)
		{
			return false;
		}
		int free = Math.Min(a_price, user.FreeGem);
		user.FreeGem -= free;
		user.PaidGem -= a_price - free;
		return true;
	}

	// a data file's entry as sent, with StartTime and EndTime from its "Days" after a_start (0 days: no end)
	private static Dictionary<string, object> Sale(JsonElement e, long a_start)
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = p.Value;
		int days = Int(e, "Days");
		d["StartTime"] = a_start;
		d["EndTime"] = days > 0 ? a_start + days * 86400L : 0L;
		return d;
	}

	private static List<Dictionary<string, object>> Sales(List<JsonElement> a_entries, long a_start)
	{
		return a_entries.ConvertAll(e => Sale(e, a_start));
	}

	private static List<JsonElement> List(JsonElement e, string name)
	{
		List<JsonElement> list = new List<JsonElement>();
		JsonElement arr;
		if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out arr) && arr.ValueKind == JsonValueKind.Array)
		{
			list.AddRange(arr.EnumerateArray());
		}
		return list;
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
		foreach (JsonElement v in List(e, name))
		{
			if (v.ValueKind == JsonValueKind.Number) list.Add((int)v.GetDouble());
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
