// Stand-in for the Unity engine (not Unity itself): the frame loop, scene loading and coroutines, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public static float frameTime = 0.02f;

		internal static List<GameObject> all = new List<GameObject> ();
		internal static List<Component> awaking = new List<Component> ();
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>> ();
		static List<Routine> routines = new List<Routine> ();
		static float fixedTimeOwed;
		internal static int levelToLoad = -1;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float wakeTime;
		}

		// The host's build settings: the scene built by build gets the next index.
		public static void addScene (string name, Action build) {
			scenes.Add (new KeyValuePair<string, Action> (name, build));
		}

		internal static int sceneIndex (string name) {
			return scenes.FindIndex (s => s.Key == name);
		}

		internal static string sceneName (int index) {
			return scenes [index].Key;
		}

		// Prefabs are assets: they keep their components' values but are not in the scene.
		public static void makePrefab (GameObject root) {
			root.prefab = true;
		}

		// A new launch: nothing from an earlier run is left.
		public static void reset () {
			all.ForEach (Object.Destroy);
			all.Clear ();
			awaking.Clear ();
			scenes.Clear ();
			routines.Clear ();
			Physics2D.forget ();
			Input.forget ();
			fixedTimeOwed = 0;
			levelToLoad = -1;
			Time.time = 0;
			Time.timeScale = 1;
			Application.isPlaying = true;
		}

		internal static bool inScene (GameObject g) {
			return !g.destroyed && !g.transform.root.gameObject.prefab;
		}

		internal static IEnumerable<GameObject> live () {
			return all.Where (g => inScene (g) && g.activeInHierarchy);
		}

		public static void run (float seconds) {
			for (int i = (int)Math.Round (seconds / frameTime); i > 0; i--) {
				frame ();
			}
		}

		public static void frame () {
			awake ();
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour> ()) {
				if (!b.started) {
					b.started = true;
					send (b, "Start");
				}
			}
			for (fixedTimeOwed += frameTime * Time.timeScale; fixedTimeOwed >= Time.fixedDeltaTime; fixedTimeOwed -= Time.fixedDeltaTime) {
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour> ()) {
					send (b, "FixedUpdate");
				}
				Physics2D.step (Time.fixedDeltaTime);
			}
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			// Every found behaviour gets Update, since this stub has no enabled flag. Unity skips
			// disabled ones.
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour> ()) {
				if (b.started) {
					send (b, "Update");
				}
			}
			foreach (Routine r in routines.ToList ()) {
				if (Time.time >= r.wakeTime) {
					resume (r);
				}
			}
			foreach (ParticleSystem p in Object.FindObjectsOfType<ParticleSystem> ()) {
				p.advance (Time.deltaTime);
			}
			Input.advance ();
			all.RemoveAll (g => g.destroyed);
			if (levelToLoad >= 0) {
				load ();
			}
		}

		static void load () {
			foreach (GameObject g in all.Where (g => !g.transform.root.gameObject.kept).ToList ()) {
				Object.Destroy (g);
			}
			all.RemoveAll (g => g.destroyed);
			Application.loadedLevel = levelToLoad;
			levelToLoad = -1;
			scenes [Application.loadedLevel].Value ();
			awake ();
		}

		internal static void awake () {
			while (awaking.Count > 0) {
				Component c = awaking [0];
				awaking.RemoveAt (0);
				if (c.destroyed || !inScene (c.gameObject)) {
					continue;
				}
				ParticleSystem p = c as ParticleSystem;
				if (p != null && p.playOnAwake) {
					p.Play ();
				}
				send (c, "Awake");
			}
		}

		// Messages are methods found by name, private ones included, as Unity finds them.
		internal static void send (Component c, string message, params object[] args) {
			MethodInfo m = c.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && !c.destroyed && !c.gameObject.destroyed) {
				guard (() => m.Invoke (c, args));
			}
		}

		internal static void sendToObject (GameObject g, string message, object arg) {
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour> ().ToList ()) {
				send (b, message, arg);
			}
		}

		// A script's exception is printed and the frame goes on, as in Unity.
		static void guard (Action action) {
			try {
				action ();
			} catch (Exception e) {
				Console.Error.WriteLine ((e as TargetInvocationException)?.InnerException ?? e);
			}
		}

		internal static void startCoroutine (MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			routines.Add (r);
			resume (r);
		}

		static void resume (Routine r) {
			bool running = false;
			guard (() => running = r.owner != null && r.body.MoveNext ());
			if (!running) {
				routines.Remove (r);
				return;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			// Any yielded value other than WaitForSeconds, a nested coroutine included, only waits
			// until the next frame here, unlike Unity.
			r.wakeTime = Time.time + (wait == null ? 0 : wait.seconds);
		}
	}
}
