// Stand-in for the Unity engine (not Unity itself): the device's touches and keys, set by the host for the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape = 27 }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		static List<Touch> current = new List<Touch> ();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode> ();

		public static int touchCount {
			get { return current.Count; }
		}

		public static Touch[] touches {
			get { return current.ToArray (); }
		}

		// On a phone the mouse is the first touch.
		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown (KeyCode key) {
			return pressed.Contains (key);
		}

		public static void pressKey (KeyCode key) {
			pressed.Add (key);
		}

		public static void touch (Vector2 position) {
			mousePosition = position;
			Touch t = new Touch { position = position, phase = current.Count == 0 ? TouchPhase.Began : TouchPhase.Moved };
			current = new List<Touch> { t };
		}

		public static void lift () {
			current = current.Select (t => new Touch { position = t.position, phase = TouchPhase.Ended }).ToList ();
		}

		internal static void forget () {
			current.Clear ();
			pressed.Clear ();
		}

		internal static void advance () {
			pressed.Clear ();
			current = current.Where (t => t.phase != TouchPhase.Ended).Select (t => new Touch { position = t.position, phase = TouchPhase.Stationary }).ToList ();
		}
	}
}
