// Stand-in for the Unity 4 engine: audio, animation, camera, renderers, meshes and colliders.
// They hold state only (what plays, which clip, which colour): nothing is heard or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public float panLevel = 1f;
		public float minDistance = 1f;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop or Pause, even for a clip that does not loop; in Unity
		/// it turns false when such a clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip audioClip) { }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		public string name;
		public float length = 1f;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode;
	}

	/// <summary>Play and CrossFade record the clip; states are made on first use, one second long.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode;
		/// <summary>The clip last played or cross-faded to.</summary>
		public string playing;

		internal override void ResetClone() { base.ResetClone(); playing = null; }

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public bool isPlaying { get { return playing != null; } }
		public bool Play() { return playing != null; }
		public bool Play(string name) { playing = name; return true; }
		public void CrossFade(string name) { playing = name; }
		public void CrossFade(string name, float fadeLength) { playing = name; }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;

		/// <summary>The first enabled camera in the scene, preferring one named "Main Camera".</summary>
		public static Camera main
		{
			// Unity chooses by the MainCamera tag and gives null when no enabled camera has it.
			// Here the name decides, and any enabled camera is the fallback.
			get
			{
				Camera first = null;
				foreach (GameObject go in Engine.AllObjects())
				{
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go.components)
						if (c is Camera cam && cam.enabled)
						{
							if (go.name == "Main Camera") return cam;
							if (first == null) first = cam;
						}
				}
				return first;
			}
		}

		/// <summary>Maps a world point relative to the camera, whose centre is the middle of the screen.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) { return position - transform.position + new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f); }
	}

	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { }
	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component { public Mesh mesh; }

	public class LightmapData
	{
		public Texture2D lightmapFar;
		public Texture2D lightmapNear;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}
}
