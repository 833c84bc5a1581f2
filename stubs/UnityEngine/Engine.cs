// Part of the plain stand-in for the Unity engine (not the real engine): the frame loop, messages, scenes and the driver surface.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;
		public static readonly List<string> Log = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		internal static readonly List<WWW> downloads = new List<WWW>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> delayed = new List<(Object, float)>();
		static HashSet<long> overlapping = new HashSet<long>();
		static int assetDepth, pendingLevel = -1;
		static bool inCoroutinePhase;
		static float fixedAcc;

		public static string[] JoystickNames { get => Input.joysticks; set => Input.joysticks = value ?? new string[0]; }
		public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool HasQuit { get; private set; }
		internal static bool InAssetScope => assetDepth > 0;

		public static IEnumerable<GameObject> SceneObjects { get { foreach (var g in objects.ToArray()) if (!g.destroyed) yield return g; } }

		public static void Reset()
		{
			foreach (var g in objects) Kill(g);
			objects.Clear();
			foreach (var a in Resources.assets.Values) if (a is GameObject g) KillTree(g); else if (!ReferenceEquals(a, null)) a.destroyed = true;
			Resources.assets.Clear();
			scenes.Clear(); downloads.Clear(); coroutines.Clear(); delayed.Clear(); overlapping.Clear();
			Input.Reset(); Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Screen.Reset(); Time.Reset(); Random.Reset(); PlayerPrefs.Reset(); BundleCache.Reset();
			AudioListener.volume = 1; AudioListener.pause = false;
			Application.level = 0; Application.levelName = ""; Application.targetFrameRate = -1;
			Log.Clear(); GuiButtons = new string[0]; GUILayout.pressed = null;
		}

		static void Kill(GameObject g) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
		static void KillTree(GameObject g) { Kill(g); foreach (var c in g.transform.children) KillTree(c.gameObject); }

		public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);

		public static void LoadLevelNow(int index) { pendingLevel = -1; DoLoad(index); }

		public static void Run(float seconds)
		{
			int n = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < n; i++) Step();
		}

		public static IDisposable AssetScope() { assetDepth++; return new Scope(); }
		sealed class Scope : IDisposable
		{
			bool closed;
			public void Dispose() { if (!closed) { closed = true; assetDepth--; } }
		}
		public static void RegisterAsset(Object asset) => RegisterAsset(asset.name, asset);
		public static void RegisterAsset(string name, Object asset) => Resources.assets[name] = asset;

		// The texts of the OnGUI buttons drawn in the last frame; a press makes that button return true in the next OnGUI.
		public static string[] GuiButtons = new string[0];
		public static void PressGuiButton(string text) => GUILayout.pressed = text;

		public static void Hold(KeyCode k) => Input.held.Add(k);
		public static void Release(KeyCode k) => Input.held.Remove(k);
		public static void Press(KeyCode k) => Input.pressNext.Add(k);

		public static void Pause(bool paused) { foreach (var c in LiveComponents()) if (c.awoken && !c.destroyed) Send(c, "OnApplicationPause", paused); }
		public static void Quit() { PlayerPrefs.WriteFile(); HasQuit = true; }

		public static void Step()
		{
			try
			{
				Time.frames++;
				Time.unscaledDt = FrameTime;
				Time.dt = FrameTime * Time.timeScale;
				Time.t += Time.dt; Time.realT += FrameTime;
				Input.NextFrame();

				foreach (var c in LiveComponents()) if (!c.started && Eligible(c)) DoStart(c);

				if (Time.fixedDeltaTime > 0)
				{
					fixedAcc += Time.dt;
					while (fixedAcc >= Time.fixedDeltaTime - 1e-5f) { fixedAcc -= Time.fixedDeltaTime; FixedStep(); }
				}

				foreach (var c in LiveComponents())
				{
					if (!Eligible(c)) continue;
					if (!c.started) { DoStart(c); if (!Eligible(c)) continue; }
					Send(c, "Update");
				}

				AdvanceCoroutines();

				foreach (var c in LiveComponents()) if (c.started && Eligible(c)) Send(c, "LateUpdate");

				foreach (var g in objects.ToArray())
					if (!g.destroyed && g.activeInHierarchy)
						foreach (var c in g.components.ToArray()) if (c is AudioSource a && !a.destroyed) a.Advance(Time.dt);
				foreach (var d in delayed.ToArray())
					if (Time.t >= d.at - 1e-5f) { delayed.Remove(d); DestroyNow(d.obj); }
				foreach (var w in downloads.ToArray()) if (w.Advance()) downloads.Remove(w);

				GUILayout.drawn.Clear();
				foreach (var c in LiveComponents()) if (c.started && Eligible(c)) Send(c, "OnGUI");
				GuiButtons = GUILayout.drawn.ToArray(); GUILayout.pressed = null;

				if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; DoLoad(l); }
			}
			finally { Time.inFixed = false; inCoroutinePhase = false; }
		}

		static void FixedStep()
		{
			Time.inFixed = true;
			Time.fixedT += Time.fixedDeltaTime;
			foreach (var g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (var c in g.components.ToArray())
					if (c is Rigidbody rb && !rb.destroyed && !rb.isKinematic) rb.transform.position += rb.velocity * Time.fixedDeltaTime;
			}
			foreach (var c in LiveComponents()) if (c.started && Eligible(c)) Send(c, "FixedUpdate");
			Triggers();
			Time.inFixed = false;
		}

		/// <summary>
		/// Only enabled BoxColliders take part, tested as axis-aligned boxes. Each box's half-size
		/// is its raw size, with no transform scale or rotation applied to the extents. Unity tests
		/// oriented, scaled shapes of every collider type. Only OnTriggerEnter is sent, never
		/// OnTriggerStay, OnTriggerExit or collision messages.
		/// </summary>
		static void Triggers()
		{
			var cols = new List<(Collider c, Vector3 min, Vector3 max, bool body)>();
			foreach (var g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (var c in g.components)
				{
					if (!(c is BoxCollider b) || b.destroyed || !b.enabled) continue;
					var t = b.transform;
					var center = t.position + t.rotation * b.center;
					var half = new Vector3(Math.Abs(b.size.x), Math.Abs(b.size.y), Math.Abs(b.size.z)) * 0.5f;
					cols.Add((b, center - half, center + half, HasBody(b)));
				}
			}
			var now = new HashSet<long>();
			var enter = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = 0; cols[i].c.isTrigger && j < cols.Count; j++)
				{
					var a = cols[i]; var b = cols[j];
					if (i == j || (b.c.isTrigger && j < i) || !(a.body || b.body)) continue;
					if (a.min.x >= b.max.x || b.min.x >= a.max.x || a.min.y >= b.max.y || b.min.y >= a.max.y || a.min.z >= b.max.z || b.min.z >= a.max.z) continue;
					int ia = a.c.instanceId, ib = b.c.instanceId;
					long key = ((long)Math.Min(ia, ib) << 32) | (uint)Math.Max(ia, ib);
					now.Add(key);
					if (!overlapping.Contains(key)) enter.Add((a.c, b.c));
				}
			overlapping = now;
			foreach (var (a, b) in enter)
			{
				if (a.destroyed || b.destroyed) continue;
				SendToObject(a.gameObject, "OnTriggerEnter", new object[] { b });
				if (a.destroyed || b.destroyed) continue;
				SendToObject(b.gameObject, "OnTriggerEnter", new object[] { a });
			}
		}

		// Unity sends trigger messages only where one side has a Rigidbody on its object or a parent.
		static bool HasBody(Collider c)
		{
			for (var t = c.transform; t != null; t = t.parent)
				if (!Object.IsNull(t.GetComponent<Rigidbody>())) return true;
			return false;
		}

		static bool Eligible(Component c) => !c.destroyed && c.awoken && c.go.activeInHierarchy && (!(c is Behaviour b) || b.isEnabled);

		// No culling here: an object with an enabled Renderer is visible once it has started.
		static void DoStart(Component c)
		{
			c.started = true;
			Send(c, "Start");
			var r = c.destroyed ? null : c.GetComponent<Renderer>();
			if (!Object.IsNull(r) && r.enabled) Send(c, "OnBecameVisible");
		}

		static List<Component> LiveComponents()
		{
			var l = new List<Component>();
			foreach (var g in objects.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.components) if (c is MonoBehaviour && !c.destroyed) l.Add(c);
			return l;
		}

		internal static IEnumerable<Object> AllLiveOfType(Type t)
		{
			foreach (var g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.components.ToArray()) if (!c.destroyed && t.IsInstanceOfType(c)) yield return c;
			}
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();

		static MethodInfo FindMessage(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (messageCache.TryGetValue(key, out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == argc) { m = mi; break; }
			return messageCache[key] = m;
		}

		internal static void Send(Component c, string name, params object[] args)
		{
			if (!(c is MonoBehaviour mb)) return;
			var m = FindMessage(c.GetType(), name, args?.Length ?? 0);
			if (m == null) return;
			try
			{
				if (m.Invoke(c, args != null && args.Length == 0 ? null : args) is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex) { Debug.LogError((ex.InnerException ?? ex).ToString()); }
			catch (Exception ex) { Debug.LogError(ex.ToString()); }
		}

		static void SendToObject(GameObject g, string name, object[] args) { foreach (var c in g.components.ToArray()) if (Eligible(c)) Send(c, name, args); }
		internal static void SendMessage(GameObject g, string name, object value) => SendToObject(g, name, new[] { value });

		internal static void Register(GameObject g) => objects.Add(g);

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Send(c, "Awake");
		}

		internal static void Activate(GameObject g)
		{
			if (g.isAsset || g.destroyed || !g.activeInHierarchy) return;
			foreach (var c in g.components.ToArray()) if (g.activeInHierarchy) Awaken(c);
			foreach (var ch in g.transform.children.ToArray()) Activate(ch.gameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj) || obj.dying) return;
			switch (obj)
			{
				case GameObject g: DestroyGameObject(g); break;
				case Transform _: Debug.LogError("Can't destroy Transform component. Destroy the GameObject instead."); break;
				case Component c:
					c.dying = true;
					if (c.awoken) Send(c, "OnDestroy");
					c.destroyed = true;
					c.go.components.Remove(c);
					if (c is MonoBehaviour mb) StopCoroutines(mb);
					break;
				default: obj.destroyed = true; break;
			}
		}

		static void DestroyGameObject(GameObject g)
		{
			var all = new List<GameObject>();
			void Collect(GameObject x) { if (x.dying) return; x.dying = true; all.Add(x); foreach (var ch in x.transform.children) Collect(ch.gameObject); }
			Collect(g);
			foreach (var x in all)
				foreach (var c in x.components.ToArray()) if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
			var p = g.transform.parentT;
			if (p != null) { p.children.Remove(g.transform); g.transform.parentT = null; }
			foreach (var x in all)
			{
				x.destroyed = true;
				foreach (var c in x.components) { c.destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb); }
			}
			if (!g.isAsset) objects.RemoveAll(o => o.destroyed);
		}

		internal static void DestroyLater(Object obj, float delay) => delayed.Add((obj, Time.t + delay));

		internal static int SceneIndex(string name) { foreach (var kv in scenes) if (kv.Value.name == name) return kv.Key; return -1; }
		static bool Known(int i) { if (scenes.ContainsKey(i)) return true; Debug.LogError($"Level {i} couldn't be loaded because it has not been added to the build settings."); return false; }
		internal static void RequestLoad(int index) { if (Known(index)) pendingLevel = index; }

		static void DoLoad(int index)
		{
			if (!Known(index)) return;
			var s = scenes[index];
			foreach (var g in objects.ToArray())
				if (!g.destroyed && g.transform.parentT == null && !g.keepOnLoad) DestroyGameObject(g);
			var kept = LiveComponents().ToArray();
			Application.level = index;
			Application.levelName = s.name;
			try { s.build?.Invoke(); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
			// Only what outlived the load hears of it, so the first scene sends it to nobody.
			foreach (var c in kept) if (c.awoken && !c.destroyed) Send(c, "OnLevelWasLoaded", index);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			var co = new Coroutine { owner = owner, routine = routine, lastFrame = -1 };
			coroutines.Add(co);
			if (Object.IsNull(owner)) { co.done = true; return co; }
			Resume(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb) { foreach (var co in coroutines) if (ReferenceEquals(co.owner, mb)) co.done = true; }

		internal static void StopCoroutinesIn(GameObject g)
		{
			foreach (var c in g.components) if (c is MonoBehaviour mb) StopCoroutines(mb);
			foreach (var ch in g.transform.children) StopCoroutinesIn(ch.gameObject);
		}

		static void Resume(Coroutine co)
		{
			co.lastFrame = Time.frameCount;
			co.wait = null;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
			if (!more || co.done) { Finish(co); return; }
			switch (co.routine.Current)
			{
				case WaitForSeconds ws: co.wait = ws; co.resumeAt = Time.t + ws.seconds; break;
				case IEnumerator ie: co.wait = StartCoroutine(co.owner, ie); break;
				case Coroutine c: co.wait = c; break;
				case WWW w: co.wait = w; break;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			if (!inCoroutinePhase) return;
			foreach (var w in coroutines.ToArray())
				if (!w.done && ReferenceEquals(w.wait, co) && w.lastFrame != Time.frameCount && Runnable(w)) Resume(w);
		}

		static bool Runnable(Coroutine co)
		{
			if (Object.IsNull(co.owner)) { co.done = true; return false; }
			return co.owner.go.activeInHierarchy || co.owner.go.isAsset;
		}

		static bool Ready(Coroutine co)
		{
			switch (co.wait)
			{
				case WaitForSeconds _: return Time.t >= co.resumeAt - 1e-5f;
				case Coroutine c: return c.done;
				case WWW w: return w.isDone;
				default: return true;
			}
		}

		static void AdvanceCoroutines()
		{
			inCoroutinePhase = true;
			foreach (var co in coroutines.ToArray())
				if (!co.done && co.lastFrame != Time.frameCount && Runnable(co) && Ready(co)) Resume(co);
			coroutines.RemoveAll(c => c.done);
			inCoroutinePhase = false;
		}
	}

	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			var root = CopyTree(srcGo, map, pairs);
			foreach (var (s, d) in pairs) { CopyFields(s, d, map); d.OnCloned(); }
			root.name = srcGo.name + "(Clone)";
			root.transform.lPos = pos ?? srcGo.transform.position;
			root.transform.lRot = rot ?? srcGo.transform.rotation;
			Engine.Activate(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var dst = new GameObject(src.name, false, false) { tag = src.tag, layer = src.layer };
			dst.selfActive = src.selfActive;
			map[src] = dst;
			foreach (var c in src.components)
			{
				if (c.destroyed) continue;
				var type = c.GetType();
				Component n;
				try { n = (Component)Activator.CreateInstance(type, true); }
				catch (MissingMethodException) { n = (Component)RuntimeHelpers.GetUninitializedObject(type); }
				dst.AttachComponent(n);
				map[c] = n;
				if (c is Transform st)
				{
					var dt = (Transform)n;
					dt.lPos = st.lPos; dt.lRot = st.lRot; dt.lScale = st.lScale;
				}
				else pairs.Add((c, n));
			}
			foreach (var ch in src.transform.children.ToArray())
			{
				if (ch.destroyed) continue;
				var cd = CopyTree(ch.gameObject, map, pairs);
				cd.transform.parentT = dst.transform;
				dst.transform.children.Add(cd.transform);
			}
			return dst;
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var f)) return f;
			var l = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!fi.IsLiteral) l.Add(fi);
			return fieldCache[type] = l.ToArray();
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map));
			if (src is Behaviour sb) ((Behaviour)dst).isEnabled = sb.isEnabled;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case Array a:
					var et = a.GetType().GetElementType();
					if (et.IsValueType || et == typeof(string)) return a.Clone();
					var na = (Array)a.Clone();
					for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
					return na;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var src = (IList)v;
				var n = (IList)Activator.CreateInstance(type, src.Count);
				foreach (var item in src) n.Add(Remap(item, map));
				return n;
			}
			return v;
		}
	}
}
