// Stand-in for the Unity engine (not Unity itself): vectors, colours and random numbers.
namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public static readonly Vector2 zero = new Vector2 (0, 0);
		public static readonly Vector2 one = new Vector2 (1, 1);

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator * (Vector2 v, float d) { return new Vector2 (v.x * d, v.y * d); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Quaternion {
		public static readonly Quaternion identity = new Quaternion ();
	}

	public struct Bounds {
		public Vector3 extents;
	}

	public struct Color {
		public float r, g, b, a;
		public static readonly Color white = new Color (1, 1, 1);
		public static readonly Color green = new Color (0, 1, 0);

		public Color (float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public static float Clamp (float value, float min, float max) {
			return value < min ? min : value > max ? max : value;
		}
	}

	public static class Random {
		static System.Random numbers = new System.Random ();

		public static void InitState (int seed) {
			numbers = new System.Random (seed);
		}

		public static int Range (int min, int max) {
			return numbers.Next (min, max);
		}

		public static float Range (float min, float max) {
			// Never returns max here, whereas Unity's float Range may return it.
			return min + (float)numbers.NextDouble () * (max - min);
		}
	}
}
