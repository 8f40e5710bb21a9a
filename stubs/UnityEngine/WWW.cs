// Stand-in for Unity's WWW: file:// URLs (relative ones beside the game) and http(s):// URLs, read for real.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Reads file URLs at once in the constructor, so those are done immediately. Other URLs are
	/// fetched on a background task, and once that task completes the error getter copies its
	/// result or failure into data or err.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task<byte[]> task;
		byte[] data;
		string err;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring(7));
				if (!Path.IsPathRooted(path)) path = Path.Combine(AppContext.BaseDirectory, path);
				try { data = File.ReadAllBytes(path); }
				catch (Exception e) { err = "Couldn't open file " + path + ": " + e.Message; }
			}
			else task = Get(url);
		}

		static async Task<byte[]> Get(string url)
		{
			using (HttpResponseMessage r = await client.GetAsync(url).ConfigureAwait(false))
			{
				if (!r.IsSuccessStatusCode) throw new HttpRequestException((int)r.StatusCode + " " + r.ReasonPhrase);
				return await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return task == null || task.IsCompleted; } }

		public string error
		{
			get
			{
				if (task != null && task.IsCompleted && data == null && err == null)
				{
					if (task.IsCompletedSuccessfully) data = task.Result;
					else err = task.Exception == null ? "Request cancelled" : task.Exception.GetBaseException().Message;
				}
				return err;
			}
		}

		public byte[] bytes { get { return error == null && data != null ? data : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
		public Texture2D texture { get { return ToTexture(bytes, Path.GetFileNameWithoutExtension(url)); } }

		// A blank texture of the PNG's size (its IHDR header), 8x8 when the bytes are no PNG.
		internal static Texture2D ToTexture(byte[] d, string name)
		{
			bool png = d.Length >= 24 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G';
			int w = png ? d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19] : 8, h = png ? d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23] : 8;
			return new Texture2D(w, h) { name = name };
		}
	}
}
