// Stand-in for the Unity engine: WWW. Written from the game's callers; fetches a URL in the background (HttpClient, or
// the file for file:// URLs). A coroutine that yields it waits until isDone.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient sClient = new HttpClient();

		readonly string mUrl;
		volatile bool mDone;
		byte[] mBytes;
		string mError;
		Texture2D mTexture;

		public WWW(string url)
		{
			mUrl = url;
			Task.Run(() => Fetch());
		}

		void Fetch()
		{
			try
			{
				if (mUrl.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				{
					string path = mUrl.Substring(5);
					while (path.StartsWith("//")) path = path.Substring(1);
					mBytes = File.ReadAllBytes(Uri.UnescapeDataString(path));
				}
				else
				{
					using (HttpResponseMessage r = sClient.GetAsync(mUrl).GetAwaiter().GetResult())
					{
						mBytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if (!r.IsSuccessStatusCode) mError = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				mError = e.Message;
				if (mBytes == null) mBytes = new byte[0];
			}
			mDone = true;
		}

		public bool isDone { get { return mDone; } }
		// null when the fetch worked.
		public string error { get { return mDone ? mError : null; } }
		public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		// A texture of the fetched image's size.
		public Texture2D texture
		{
			get
			{
				if (mTexture == null)
				{
					mTexture = new Texture2D(2, 2);
					mTexture.LoadImage(bytes);
				}
				return mTexture;
			}
		}

		public override bool keepWaiting { get { return !mDone; } }

		public void Dispose() { }
	}
}
