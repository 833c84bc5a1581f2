// Part of the plain stand-in for the Unity engine (not the real engine): asset registry, Resources, AssetBundle, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Done and at full progress at once here, unlike Unity, where an operation such as
		/// UnloadUnusedAssets finishes over later frames.
		/// </summary>
		public bool isDone => true;
		public float progress => 1;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>
		/// Looks only in this stub's in-memory assets table, whereas Unity's Resources.Load reads
		/// from the project's Resources folders.
		/// </summary>
		internal static Object Find(string path, Type type)
		{
			if (path == null || !assets.TryGetValue(path, out var a) || Object.IsNull(a)) return null;
			if (type == null || type.IsInstanceOfType(a)) return a;
			if (a is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		public static Object Load(string path) => Find(path, null);
		public static Object Load(string path, Type systemTypeInstance) => Find(path, systemTypeInstance);
		public static T Load<T>(string path) where T : Object => Find(path, typeof(T)) as T;
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public class AssetBundle : Object
	{
		HashSet<string> names;
		internal AssetBundle(string text)
		{
			names = new HashSet<string>();
			foreach (var line in text.Split('\n'))
			{
				var n = line.Trim();
				if (n.Length > 0) names.Add(n);
			}
		}
		public bool Contains(string name) => names != null && name != null && names.Contains(name);
		public Object Load(string name) => Load(name, null);
		public Object Load(string name, Type type) => Contains(name) ? Resources.Find(name, type) : null;
		public void Unload(bool unloadAllLoadedObjects) { names = null; }
	}

	public class WWW : IDisposable
	{
		internal const int DownloadFrames = 25;
		readonly string address;
		readonly int startFrame;
		bool done;
		string err, body = "";
		byte[] data = new byte[0];
		AssetBundle bundle;
		int version = -1;

		public WWW(string url)
		{
			address = url ?? "";
			startFrame = Time.frameCount;
			Engine.downloads.Add(this);
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url) { version = version };

		public string url => address;
		public bool isDone => done;
		public float progress => done ? 1 : Mathf.Clamp01((Time.frameCount - startFrame) / (float)DownloadFrames);
		public string error => err;
		public string text => body;
		public byte[] bytes => data;
		public AssetBundle assetBundle => err != null || !done ? null : bundle ??= new AssetBundle(body);
		/// <summary>
		/// Does nothing here, unlike Unity, where Dispose aborts any pending download and frees the
		/// request.
		/// </summary>
		public void Dispose() { }

		// Called once a frame by the engine; returns true once finished.
		internal bool Advance()
		{
			if (done) return true;
			if (Time.frameCount - startFrame < DownloadFrames) return false;
			var cached = version < 0 ? null : BundleCache.Get(address, version);
			if (cached != null) Take(cached);
			else
			{
				Fetch();
				if (err == null && version >= 0) BundleCache.Put(address, version, data);
			}
			if (err != null) Debug.LogWarning("WWW " + address + ": " + err);
			done = true;
			return true;
		}

		/// <summary>
		/// Reads a file under the WWW_ROOT folder once 25 frames have passed, instead of making a
		/// network request as Unity does.
		/// </summary>
		void Fetch()
		{
			string host = "", path = address;
			if (Uri.TryCreate(address, UriKind.Absolute, out var uri))
			{
				host = uri.Host;
				path = Uri.UnescapeDataString(uri.AbsolutePath);
			}
			var root = Environment.GetEnvironmentVariable("WWW_ROOT");
			if (string.IsNullOrEmpty(root) || Engine.Reachability == NetworkReachability.NotReachable) { err = "Could not resolve host: " + host; return; }
			var file = Path.Combine(root, path.TrimStart('/'));
			if (!File.Exists(file)) { err = "404 Not Found"; return; }
			try { Take(File.ReadAllBytes(file)); }
			catch (Exception e) { err = e.Message; data = new byte[0]; body = ""; }
		}

		void Take(byte[] d)
		{
			data = d;
			body = Encoding.UTF8.GetString(d).TrimStart('\uFEFF');
		}
	}

	// The engine's cache of what LoadFromCacheOrDownload downloaded, under its URL and version: a folder named
	// after the PlayerPrefs file with ".cache" added, or memory (cleared at each boot) when that file is unset.
	static class BundleCache
	{
		static readonly Dictionary<string, byte[]> memory = new Dictionary<string, byte[]>();
		internal static void Reset() => memory.Clear();

		static string Key(string url, int version) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(version + " " + url)));
		static string Folder => string.IsNullOrEmpty(PlayerPrefs.FilePath) ? null : PlayerPrefs.FilePath + ".cache";

		internal static byte[] Get(string url, int version)
		{
			if (Folder == null) return memory.TryGetValue(Key(url, version), out var d) ? d : null;
			var file = Path.Combine(Folder, Key(url, version));
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		}

		internal static void Put(string url, int version, byte[] data)
		{
			if (Folder == null) { memory[Key(url, version)] = data; return; }
			Directory.CreateDirectory(Folder);
			File.WriteAllBytes(Path.Combine(Folder, Key(url, version)), data);
		}
	}
}
