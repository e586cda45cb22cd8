// Stand-in for the Unity engine (not Unity itself): objects, components and their hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b) {
			bool aGone = (object)a == null || a.destroyed;
			bool bGone = (object)b == null || b.destroyed;
			return aGone || bGone ? aGone && bGone : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object other) { return base.Equals (other); }
		public override int GetHashCode () { return base.GetHashCode (); }

		public static T[] FindObjectsOfType<T> () where T : Object {
			return Engine.live ().SelectMany (g => g.components).Where (c => !c.destroyed).OfType<T> ().ToArray ();
		}

		public static T FindObjectOfType<T> () where T : Object {
			return FindObjectsOfType<T> ().FirstOrDefault ();
		}

		public static void DontDestroyOnLoad (Object target) {
			GameObject g = target as GameObject ?? ((Component)target).gameObject;
			// Marks the root of the target's hierarchy, whereas Unity's DontDestroyOnLoad applies
			// only to root objects.
			g.transform.root.gameObject.kept = true;
		}

		public static void Destroy (Object target) {
			if ((object)target == null) {
				return;
			}
			// Destruction is immediate here, so the object compares equal to null at once. Unity
			// defers it to the end of the frame.
			target.destroyed = true;
			GameObject g = target as GameObject;
			if ((object)g != null) {
				foreach (Component c in g.components) {
					c.destroyed = true;
				}
				foreach (Transform child in g.transform.children) {
					Destroy (child.gameObject);
				}
			}
		}

		// Copies the whole hierarchy; references inside it point at the copies, as Unity's Instantiate does.
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object> ();
			GameObject copy = clone (original, null, copies);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in copies) {
				// Every field declared on the component types is copied, private ones included.
				// Unity's Instantiate copies only serialized fields.
				for (Type t = pair.Key.GetType (); t.IsSubclassOf (typeof (Component)) && t != typeof (MonoBehaviour) && t != typeof (Transform); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						f.SetValue (pair.Value, remap (f.GetValue (pair.Key), copies));
					}
				}
			}
			copy.transform.position = position;
			Engine.awake ();
			return copy;
		}

		static GameObject clone (GameObject original, Transform parent, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject (original.name);
			copy.tag = original.tag;
			copy.active = original.active;
			if (parent != null) {
				copy.transform.SetParent (parent, false);
			}
			copy.transform.localPosition = original.transform.localPosition;
			copies [original] = copy;
			foreach (Component c in original.components) {
				copies [c] = c is Transform ? copy.transform : copy.addComponent (c.GetType ());
			}
			foreach (Transform child in original.transform.children) {
				clone (child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		static object remap (object value, Dictionary<Object, Object> copies) {
			Object item = value as Object;
			Object copy;
			if ((object)item != null && copies.TryGetValue (item, out copy)) {
				return copy;
			}
			Object[] items = value as Object[];
			if (items == null) {
				return value;
			}
			Array array = (Array)items.Clone ();
			for (int i = 0; i < items.Length; i++) {
				array.SetValue (remap (items [i], copies), i);
			}
			return array;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool active = true;
		internal bool kept;
		internal bool prefab;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.all.Add (this);
		}

		public T AddComponent<T> () where T : Component {
			return (T)addComponent (typeof (T));
		}

		internal Component addComponent (Type type) {
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			c.name = name;
			components.Add (c);
			Engine.awaking.Add (c);
			return c;
		}

		public T GetComponent<T> () {
			return components.Where (c => !c.destroyed).OfType<T> ().FirstOrDefault ();
		}

		public void SetActive (bool value) {
			active = value;
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.live ().FirstOrDefault (g => g.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void StartCoroutine (IEnumerator routine) {
			Engine.startCoroutine (this, routine);
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		internal List<Transform> children = new List<Transform> ();

		public Transform parent { get; private set; }

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform root {
			get { return parent == null ? this : parent.root; }
		}

		public void SetParent (Transform newParent, bool worldPositionStays) {
			Vector3 kept = position;
			parent = newParent;
			newParent.children.Add (this);
			if (worldPositionStays) {
				position = kept;
			}
		}

		public Transform FindChild (string childName) {
			return children.FirstOrDefault (c => c.name == childName && !c.destroyed);
		}
	}
}
