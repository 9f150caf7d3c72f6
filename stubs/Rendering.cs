// Stand-in for the game engine's (Unity's) devices and screen: simulated time, input, the 720x1280
// screen, the orthographic camera, and placeholder renderers, text meshes, animators, particle
// systems and audio sources. The console is the speaker and the log.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		private static readonly Stopwatch mClock = Stopwatch.StartNew();

		public static float time { get; internal set; }
		/// <summary>
		/// deltaTime ignores timeScale here, while Unity scales deltaTime by timeScale.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get { return (float)mClock.Elapsed.TotalSeconds; } }
	}

	public static class Input
	{
		internal static bool mMouseDown;

		/// <summary>
		/// Only button 0 is ever reported down in this stub, while Unity also reports the right and
		/// middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mMouseDown; }
	}

	public static class Screen
	{
		public const int width = 720;
		public const int height = 1280;
		public static float dpi = 320f;
		public static int sleepTimeout = 30;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.mObjects)
				{
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) { return go.GetComponent<Camera>(); }
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// This mapping ignores the camera's rotation, unlike Unity's, which works in the
			// camera's own axes.
			return new Vector3((p.x - c.x) / (orthographicSize * aspect) * Screen.width / 2f + Screen.width / 2f,
				(p.y - c.y) / orthographicSize * Screen.height / 2f + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / (Screen.width / 2f) * orthographicSize * aspect,
				c.y + (p.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize, c.z + p.z);
		}
	}

	public class Canvas : Behaviour { }

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer
	{
		public Color startColor = Color.white;
		public Color endColor = Color.white;

		/// <summary>
		/// Clear does nothing here, unlike Unity, where it removes the trail's points.
		/// </summary>
		public void Clear() { }
	}

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	/// <summary> Plays for its duration once started, then stops by itself. </summary>
	public class ParticleSystem : Component
	{
		public float duration = 0.5f;
		private float mStopTime = -1f;
		private Color mStartColor = Color.white;

		public bool isStopped { get { return Time.time >= mStopTime; } }
		public MainModule main { get { return new MainModule(this); } }

		public void Play() { mStopTime = Time.time + duration; }

		public struct MainModule
		{
			private readonly ParticleSystem mSystem;

			internal MainModule(ParticleSystem system) { mSystem = system; }

			public Color startColor { get { return mSystem.mStartColor; } set { mSystem.mStartColor = value; } }
		}
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	/// <summary> Holds the named clips a scene gives it; Play makes one current. </summary>
	public class Animator : Behaviour
	{
		public List<AnimationClip> clips = new List<AnimationClip>();
		private AnimationClip mCurrent;

		/// <summary>
		/// The hash is string.GetHashCode, not Unity's own hash, and .NET may give other values in
		/// another process.
		/// </summary>
		public static int StringToHash(string name) { return name.GetHashCode(); }

		public void Play(int stateNameHash)
		{
			mCurrent = clips.Find(c => StringToHash(c.name) == stateNameHash);
			if (mCurrent != null) { Console.WriteLine("animation: " + mCurrent.name); }
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			return mCurrent == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = mCurrent } };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		private float mEndTime = -1f;

		public bool isPlaying { get { return Time.time < mEndTime; } }

		public void Play()
		{
			if (clip == null) { return; }
			Console.WriteLine("sound: " + clip.name);
			mEndTime = loop ? float.MaxValue : Time.time + clip.length;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			Console.WriteLine("sound: " + oneShot.name);
			mEndTime = Math.Max(mEndTime, Time.time + oneShot.length);
		}

		public void Stop() { mEndTime = -1f; }
	}

	public enum TextAnchor
	{
		UpperLeft
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	/// <summary> Keeps this frame's labels for the player's screen. </summary>
	public static class GUI
	{
		internal static readonly List<string> mLabels = new List<string>();

		public static IEnumerable<string> Labels { get { return mLabels.ToArray(); } }

		/// <summary>
		/// Only the text is kept: position and style are ignored, whereas Unity draws the label.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { mLabels.Add(text); }
	}
}
