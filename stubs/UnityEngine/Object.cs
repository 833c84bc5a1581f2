// Part of the plain stand-in for the Unity engine (not the real engine): objects, game objects, components.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int instanceId = ++nextId;
		internal bool destroyed, dying;
		string objName = "";

		public virtual string name { get => objName; set => objName = value ?? ""; }
		internal Object ShallowCopy()
		{
			var o = (Object)MemberwiseClone();
			o.instanceId = ++nextId; o.destroyed = o.dying = false;
			return o;
		}
		public override string ToString() => $"{name} ({GetType().FullName})";

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
		public override int GetHashCode() => instanceId;

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
		public static void Destroy(Object obj) => Engine.DestroyNow(obj);
		public static void Destroy(Object obj, float t) { if (t <= 0) Engine.DestroyNow(obj); else Engine.DestroyLater(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsNull(go)) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var o in Engine.AllLiveOfType(typeof(T))) return (T)o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var l = new List<T>();
			foreach (var o in Engine.AllLiveOfType(typeof(T))) l.Add((T)o);
			return l.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keepOnLoad, selfActive = true;
		Transform tr;
		/// <summary>
		/// Any string is accepted here. Unity throws for a tag that is not defined in its tag
		/// settings.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Engine.InAssetScope) { }
		internal GameObject(string name, bool asset, bool withTransform = true)
		{
			this.name = name;
			isAsset = asset;
			if (withTransform) AttachComponent(new Transform());
			if (!asset) Engine.Register(this);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && !destroyed && (IsNull(tr?.parent) || tr.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			if (value) Engine.Activate(this);
			else Engine.StopCoroutinesIn(this);
		}

		internal Component AttachComponent(Component c)
		{
			c.go = this;
			if (c is Transform t) tr = t;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		internal Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			AttachComponent(c);
			if (!isAsset && activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy && !isAsset) return null;
			var c = GetComponent(type);
			if (c != null) return c;
			foreach (var ch in tr.children.ToArray())
			{
				if (!ch.gameObject.selfActive) continue;
				c = ch.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var l = new List<T>();
			Collect(this, includeInactive, l);
			return l.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> l) where T : Component
		{
			if (!inactive && !g.selfActive) return;
			foreach (var c in g.components) if (!c.destroyed && c is T t) l.Add(t);
			foreach (var ch in g.tr.children.ToArray()) Collect(ch.gameObject, inactive, l);
		}


		public Camera camera => GetComponent<Camera>();
		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Light light => GetComponent<Light>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		public static GameObject Find(string name)
		{
			// Only an exact name matches here. Unity's GameObject.Find also accepts a path with
			// '/' separators.
			foreach (var g in Engine.SceneObjects) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => go.GetComponentsInChildren<T>(includeInactive);

		public Camera camera => GetComponent<Camera>();
		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Light light => GetComponent<Light>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		public void SendMessage(string methodName, object value) => Engine.SendMessage(go, methodName, value);

		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		/// <summary>
		/// Setting this only stores the flag. Unity also calls OnEnable or OnDisable on a
		/// MonoBehaviour when the value changes.
		/// </summary>
		public bool enabled { get => isEnabled; set => isEnabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int lastFrame;
		internal object wait;
		internal float resumeAt;
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lPos, lScale = Vector3.one;
		internal Quaternion lRot = Quaternion.identity;
		public Vector3 localPosition { get => lPos; set => lPos = value; }
		public Quaternion localRotation { get => lRot; set => lRot = value; }
		public Vector3 localScale { get => lScale; set => lScale = value; }

		public Transform parent
		{
			get => parentT;
			set
			{
				if (ReferenceEquals(value, parentT)) return;
				for (var p = value; !IsNull(p); p = p.parentT) if (p == this) return;
				var pos = position; var rot = rotation;
				parentT?.children.Remove(this);
				parentT = IsNull(value) ? null : value;
				parentT?.children.Add(this);
				position = pos; rotation = rot;
				if (gameObject.activeInHierarchy) Engine.Activate(gameObject);
			}
		}
		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				Transform found = null;
				foreach (var c in t.children) if (c.gameObject.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public Vector3 position
		{
			// World position and rotation here ignore the localScale of every ancestor. A child at
			// local (1,0,0) under a parent scaled by 2 ends up 1 unit from the parent, where Unity
			// applies the scale and gives 2.
			get => parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition;
			set => localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public void LookAt(Transform target) { if (!IsNull(target)) LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
		public void Rotate(Vector3 eulerAngles) => localRotation = localRotation * Quaternion.Euler(eulerAngles);
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.Self ? rotation * translation : translation;
	}
}
