// Part of the plain stand-in for the Unity engine (not the real engine): built-in components and their assets (state holders).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic, useGravity = true;
		/// <summary>
		/// IsSleeping is just zero velocity here, and AddForce adds the force straight to velocity
		/// with no regard to mass or time step, unlike Unity's physics.
		/// </summary>
		public bool IsSleeping() => velocity == Vector3.zero;
		public void AddForce(Vector3 force) => velocity += force;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		bool matOwned;
		public Material material
		{
			get
			{
				if (!matOwned) { mat = IsNull(mat) ? new Material() : new Material(mat); matOwned = true; }
				return mat;
			}
			set { mat = value; matOwned = true; }
		}
		public Material sharedMaterial { get => mat; set { mat = value; matOwned = false; } }
		internal override void OnCloned() { matOwned = false; }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public Material() { name = "Default-Material"; }
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
		}
	}

	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		public int width, height;
		public float mipMapBias;
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5, farClipPlane = 1000, fieldOfView = 60, depth;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public bool orthographic;
		public static Camera main
		{
			get
			{
				foreach (var g in Engine.SceneObjects)
				{
					if (g.tag != "MainCamera" || !g.activeInHierarchy) continue;
					foreach (var c in g.components) if (c is Camera cam && !cam.destroyed && cam.enabled) return cam;
				}
				return null;
			}
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public Color color = Color.white;
	}

	public class LensFlare : Behaviour
	{
		public float brightness = 1;
	}

	public class AudioClip : Object
	{
		float clipLength;
		public AudioClip(string name, float length) { this.name = name; clipLength = length; }
		public float length => clipLength;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute;
		bool playing, paused;
		float playTime;
		readonly List<float> oneShots = new List<float>();

		public bool isPlaying => (playing && !paused) || oneShots.Count > 0;
		public float time { get => playTime; set => playTime = value; }
		public void Play() { if (IsNull(clip)) return; if (!paused) playTime = 0; playing = true; paused = false; }
		public void Pause() { if (playing) paused = true; }
		public void Stop() { playing = false; paused = false; playTime = 0; }
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
		/// <summary>
		/// volumeScale is ignored here, unlike Unity, which scales the one-shot's loudness by it.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { if (!IsNull(c)) oneShots.Add(c.length); }
		internal override void OnCloned() { oneShots.Clear(); }

		internal void Advance(float dt)
		{
			if (AudioListener.pause) return;
			for (int i = oneShots.Count - 1; i >= 0; i--) { oneShots[i] -= dt; if (oneShots[i] <= 0) oneShots.RemoveAt(i); }
			if (!playing || paused) return;
			playTime += dt;
			float len = IsNull(clip) ? 0 : clip.length;
			if (playTime >= len)
			{
				if (loop && len > 0) playTime = Mathf.Repeat(playTime, len);
				else if (!loop) Stop();
			}
		}
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1, length;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string current;

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}
		/// <summary>
		/// Returns true for any non-null name and creates an empty state for it, unlike Unity,
		/// which returns false when no such clip exists.
		/// </summary>
		public bool Play(string animation)
		{
			if (animation == null) return false;
			var s = this[animation];
			current = animation;
			return true;
		}
		public void CrossFade(string animation) => Play(animation);
		/// <summary>
		/// Switches at once; fadeLength is ignored here, unlike Unity, which blends over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void Stop() { current = null; }
		public bool IsPlaying(string animation) => current == animation && animation != null;
		public bool isPlaying => current != null;
		internal override void OnCloned()
		{
			var old = states;
			states = new Dictionary<string, AnimationState>();
			foreach (var kv in old) states[kv.Key] = new AnimationState { name = kv.Value.name, speed = kv.Value.speed, length = kv.Value.length };
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		internal int emitted;
		public bool isPlaying => playing;
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Emit only adds to a counter here, whereas Unity spawns that many particles.
		/// </summary>
		public void Emit(int count) { emitted += count; }
	}
}
