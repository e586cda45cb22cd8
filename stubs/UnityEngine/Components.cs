// Stand-in for the Unity engine (not Unity itself): camera, screen, time, particles, audio, resources, saved settings and the application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public class Camera : Component {
		public float orthographicSize = 5;

		public static Camera main {
			get { return Object.FindObjectsOfType<Camera> ().FirstOrDefault (c => c.tag == "MainCamera"); }
		}

		public Vector3 ScreenToWorldPoint (Vector3 point) {
			Vector3 c = transform.position;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return new Vector3 (c.x + (point.x / Screen.width * 2 - 1) * halfWidth, c.y + (point.y / Screen.height * 2 - 1) * orthographicSize, c.z + point.z);
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 480 by 800 in this stub, where Unity reports the actual display size.
		/// </summary>
		public static int width = 480;
		public static int height = 800;
	}

	public class Renderer : Component {
		public Vector2 size = Vector2.one;

		public Bounds bounds {
			// Only extents are set, so the centre is always zero, unlike Unity, whose renderer
			// bounds are centred at the object's world position.
			get { return new Bounds { extents = new Vector2 (size.x / 2, size.y / 2) }; }
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime;
		public static float time;
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	// No particles are drawn: a system is alive while it plays, for its duration at its playback speed.
	public class ParticleSystem : Component {
		public float duration = 1;
		public bool loop;
		public bool playOnAwake;
		public float playbackSpeed = 1;
		public int maxParticles = 1000;
		public Color startColor = Color.white;
		bool playing;
		float time;

		public bool isPlaying {
			get { return playing; }
		}

		public void Play () {
			playing = true;
			time = 0;
		}

		public void Stop () {
			playing = false;
		}

		public void Clear () {
		}

		public bool IsAlive () {
			// Follows the playing flag only, unlike Unity, where a stopped system stays alive
			// while its particles remain.
			return playing;
		}

		internal void advance (float dt) {
			time += dt * playbackSpeed;
			playing = playing && (loop || time < duration);
		}
	}

	public class AudioClip : Object {
	}

	public class Sprite : Object {
	}

	// No sound is made: a source records that it plays.
	public class AudioSource : Component {
		public AudioClip clip;
		bool playing;

		public bool isPlaying {
			get { return playing; }
		}

		public void Play () {
			playing = true;
		}

		public void Stop () {
			playing = false;
		}
	}

	public static class Resources {
		public static string folder = Path.Combine (AppContext.BaseDirectory, "Resources");

		public static T Load<T> (string path) where T : Object, new () {
			return Directory.GetFiles (folder, path + ".*").Length > 0 ? new T { name = path } : null;
		}
	}

	public static class PlayerPrefs {
		public static string path = "PlayerPrefs.txt";
		static Dictionary<string, int> values;
		static string valuesPath;

		static Dictionary<string, int> saved () {
			if (valuesPath != path) {
				valuesPath = path;
				values = File.Exists (path) ? File.ReadAllLines (path).Select (l => l.Split ('=')).ToDictionary (p => p [0], p => int.Parse (p [1])) : new Dictionary<string, int> ();
			}
			return values;
		}

		public static int GetInt (string key, int defaultValue) {
			int value;
			return saved ().TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value) {
			saved () [key] = value;
			File.WriteAllLines (path, values.Select (p => p.Key + "=" + p.Value));
		}
	}

	public static class Application {
		public static bool isPlaying = true;

		public static int loadedLevel { get; internal set; }

		public static string loadedLevelName {
			get { return Engine.sceneName (loadedLevel); }
		}

		// As in Unity, the level is loaded at the end of the frame.
		public static void LoadLevel (int index) {
			Engine.levelToLoad = index;
		}

		public static void LoadLevel (string name) {
			LoadLevel (Engine.sceneIndex (name));
		}

		public static void Quit () {
			isPlaying = false;
		}
	}
}
