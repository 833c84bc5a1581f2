// Part of the plain stand-in for the Unity engine (not the real engine): asset registry, Resources, AssetBundle, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone => true;
		public float progress => 1;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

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

		public WWW(string url)
		{
			address = url ?? "";
			startFrame = Time.frameCount;
			Engine.downloads.Add(this);
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		public string url => address;
		public bool isDone => done;
		public float progress => done ? 1 : Mathf.Clamp01((Time.frameCount - startFrame) / (float)DownloadFrames);
		public string error => err;
		public string text => body;
		public byte[] bytes => data;
		public AssetBundle assetBundle => err != null || !done ? null : bundle ??= new AssetBundle(body);
		public void Dispose() { }

		// Called once a frame by the engine; returns true once finished.
		internal bool Advance()
		{
			if (done) return true;
			if (Time.frameCount - startFrame < DownloadFrames) return false;
			Fetch();
			if (err != null) Debug.LogWarning("WWW " + address + ": " + err);
			done = true;
			return true;
		}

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
			try
			{
				data = File.ReadAllBytes(file);
				body = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
			}
			catch (Exception e) { err = e.Message; data = new byte[0]; body = ""; }
		}
	}
}
