// Stand-in for the Unity engine (not Unity itself): 2D bodies under gravity, trigger contacts and point queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	/// <summary>
	/// Moves bodies and sends OnTriggerEnter2D once for each new overlap of a trigger pair,
	/// treating every collider as a box with rounded corners. Unlike Unity, it sends no
	/// OnTriggerStay2D or OnTriggerExit2D, and non-trigger colliders never push each other apart.
	/// </summary>
	public class Collider2D : Component {
		public bool isTrigger;

		internal virtual Vector2 halfSize {
			get { return Vector2.zero; }
		}

		internal virtual float rounding {
			get { return 0; }
		}

		internal Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D body = t.GetComponent<Rigidbody2D> ();
					if (body != null) {
						return body;
					}
				}
				return null;
			}
		}

		// Both shapes are boxes with rounded corners (a circle has no box, a box no rounding).
		internal bool overlaps (Vector2 center, Vector2 half, float round) {
			Vector2 own = transform.position;
			float dx = Math.Max (0, Math.Abs (own.x - center.x) - halfSize.x - half.x);
			float dy = Math.Max (0, Math.Abs (own.y - center.y) - halfSize.y - half.y);
			return dx * dx + dy * dy <= (rounding + round) * (rounding + round);
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;

		internal override Vector2 halfSize {
			get { return new Vector2 (size.x / 2, size.y / 2); }
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;

		internal override float rounding {
			get { return radius; }
		}
	}

	public class Rigidbody2D : Component {
		public bool isKinematic;
		Vector2 velocity;
		Vector2? target;

		public void MovePosition (Vector2 position) {
			target = position;
		}

		internal void step (float dt) {
			if (target != null) {
				transform.position = (Vector2)target;
				target = null;
			} else if (!isKinematic) {
				velocity.y += Physics2D.gravity * dt;
				transform.position = transform.position + (Vector3)(velocity * dt);
			}
		}
	}

	public struct RaycastHit2D {
		public Collider2D collider;
	}

	public static class Physics2D {
		internal const float gravity = -9.81f;
		static HashSet<Tuple<Collider2D, Collider2D>> ignored = new HashSet<Tuple<Collider2D, Collider2D>> ();
		static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>> ();

		public static void IgnoreCollision (Collider2D collider1, Collider2D collider2) {
			ignored.Add (Tuple.Create (collider1, collider2));
			ignored.Add (Tuple.Create (collider2, collider1));
		}

		// Only the point query that the game makes: the collider under origin.
		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction) {
			// Unlike Unity, which casts a ray along direction, this stub ignores direction and
			// returns the first collider that contains origin.
			return new RaycastHit2D { collider = Object.FindObjectsOfType<Collider2D> ().FirstOrDefault (c => c.overlaps (origin, Vector2.zero, 0)) };
		}

		internal static void forget () {
			ignored.Clear ();
			touching.Clear ();
		}

		internal static void step (float dt) {
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D> ()) {
				body.step (dt);
			}
			Collider2D[] colliders = Object.FindObjectsOfType<Collider2D> ();
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>> ();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider2D a = colliders [i], b = colliders [j];
					Tuple<Collider2D, Collider2D> pair = Tuple.Create (a, b);
					if ((a.isTrigger || b.isTrigger) && !a.destroyed && !b.destroyed && a.attachedRigidbody != b.attachedRigidbody && !ignored.Contains (pair)
						&& a.overlaps (b.transform.position, b.halfSize, b.rounding) && now.Add (pair) && !touching.Contains (pair)) {
						Engine.sendToObject (a.gameObject, "OnTriggerEnter2D", b);
						Engine.sendToObject (b.gameObject, "OnTriggerEnter2D", a);
					}
				}
			}
			touching = now;
			ignored.RemoveWhere (p => p.Item1 == null || p.Item2 == null);
		}
	}
}
