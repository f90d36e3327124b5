/*
 * Stand-in for the Unity engine: vectors, rotations, colours and the maths that src/ calls.
 */
namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// A zero vector gives NaN components here (as does Vector3.normalized), unlike Unity,
		/// which returns the zero vector.
		/// </summary>
		public Vector2 normalized => this * (1 / System.MathF.Sqrt(x * x + y * y));

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public float sqrMagnitude => x * x + y * y + z * z;
		public Vector3 normalized => this * (1 / System.MathF.Sqrt(sqrMagnitude));

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
			current.x = Mathf.SmoothDamp(current.x, target.x, ref currentVelocity.x, smoothTime);
			current.y = Mathf.SmoothDamp(current.y, target.y, ref currentVelocity.y, smoothTime);
			current.z = Mathf.SmoothDamp(current.z, target.z, ref currentVelocity.z, smoothTime);
			return current;
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public static Quaternion identity => new Quaternion { w = 1 };

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			float half = angle * System.MathF.PI / 360;
			Vector3 v = axis.normalized * System.MathF.Sin(half);
			return new Quaternion { x = v.x, y = v.y, z = v.z, w = System.MathF.Cos(half) };
		}

		// A turn about forward that brings the y axis onto upwards (src/ passes forward = Vector3.forward).
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) => AngleAxis(System.MathF.Atan2(-upwards.x, upwards.y) * 180 / System.MathF.PI, forward);
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red => new Color(1, 0, 0);
	}

	public static class Mathf {
		public static float Pow(float f, float p) => System.MathF.Pow(f, p);
		public static float Abs(float f) => System.MathF.Abs(f);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static float Clamp(float value, float min, float max) => System.MathF.Max(min, System.MathF.Min(max, value));
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);

		// A critically damped spring toward target that never overshoots it, over Time.deltaTime.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
			float deltaTime = Time.deltaTime;
			float omega = 2 / System.MathF.Max(0.0001f, smoothTime);
			float x = omega * deltaTime;
			float decay = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			float result = target + (change + temp) * decay;
			if ((target - current > 0) == (result > target)) {
				result = target;
				currentVelocity = 0;
			}
			return result;
		}
	}

	public static class Random {
		static System.Random generator = new System.Random();

		public static void InitState(int seed) => generator = new System.Random(seed);
		/// <summary>
		/// The result lies in [min, max) here, while Unity's float Range can also return max
		/// itself.
		/// </summary>
		public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
		public static int Range(int min, int max) => generator.Next(min, max);
	}
}
