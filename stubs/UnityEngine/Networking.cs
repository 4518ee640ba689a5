// Stand-in for Unity's WWW, Caching and AssetBundle. file:// and jar:file://<dataPath>!/... read local files;
// http(s) goes through host-set prefixes that map a URL to a local folder (there is no network here, and
// offline means an error). A download takes two seconds of frames; a local or cached load, or a failure, a
// quarter of a second: none is done in the frame it starts. Caching is keyed by the URL's file name and the
// hash, and persists in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public static class Caching
	{
		static string File => Path.Combine(Application.persistentDataPath, "Caching.txt");

		static string Key(string url, Hash128 hash) => Path.GetFileName(url) + "\t" + hash;

		public static bool IsVersionCached(string url, Hash128 hash) =>
			System.IO.File.Exists(File) && System.IO.File.ReadAllLines(File).Contains(Key(url, hash));

		internal static void Add(string url, Hash128 hash)
		{
			if (IsVersionCached(url, hash)) return;
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.AppendAllLines(File, new[] { Key(url, hash) });
		}
	}

	public class WWW : IDisposable
	{
		/// <summary>Host setting: URL prefix to the local folder that serves it.</summary>
		public static readonly Dictionary<string, string> Servers = new Dictionary<string, string>();
		const int DownloadFrames = 120, LoadFrames = 15;

		readonly string url;
		readonly int startFrame;
		readonly int frames;
		readonly Hash128? cacheAs;
		bool resolved;
		byte[] data;
		string error_;

		public WWW(string url) : this(url, null) { }

		WWW(string url, Hash128? cacheAs)
		{
			this.url = url;
			this.cacheAs = cacheAs;
			startFrame = Time.frameCount;
			bool remote = url.StartsWith("http://") || url.StartsWith("https://");
			frames = remote && Application.internetReachability != NetworkReachability.NotReachable && !(cacheAs.HasValue && Caching.IsVersionCached(url, cacheAs.Value)) ? DownloadFrames : LoadFrames;
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => new WWW(url, hash);

		public float progress => Mathf.Clamp01((Time.frameCount - startFrame) / (float)frames);
		public bool isDone { get { if (progress >= 1f) Resolve(); return resolved; } }
		public string error { get { Resolve(); return error_; } }

		public AssetBundle assetBundle
		{
			get
			{
				Resolve();
				return error_ == null ? new AssetBundle { name = Path.GetFileName(url) } : null;
			}
		}

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				LoadImageIntoTexture(t);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			Resolve();
			if (data != null) tex.LoadImage(data);
		}

		void Resolve()
		{
			if (resolved) return;
			resolved = true;
			if (cacheAs.HasValue && Caching.IsVersionCached(url, cacheAs.Value))
			{
				data = new byte[0];
				return;
			}
			string path = LocalPath(out error_);
			if (error_ != null) return;
			if (!System.IO.File.Exists(path))
			{
				error_ = "404 Not Found";
				return;
			}
			data = System.IO.File.ReadAllBytes(path);
			if (cacheAs.HasValue) Caching.Add(url, cacheAs.Value);
		}

		string LocalPath(out string failure)
		{
			failure = null;
			if (url.StartsWith("jar:file://"))
			{
				string inner = url.Substring("jar:file://".Length);
				int bang = inner.IndexOf('!');
				return bang < 0 ? inner : inner.Substring(0, bang) + inner.Substring(bang + 1);
			}
			if (url.StartsWith("file://")) return url.Substring("file://".Length);
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				failure = "Cannot resolve destination host";
				return null;
			}
			foreach (var server in Servers)
			{
				if (url.StartsWith(server.Key)) return server.Value + url.Substring(server.Key.Length);
			}
			failure = "Cannot resolve destination host";
			return null;
		}

		public void Dispose() { }
	}
}
