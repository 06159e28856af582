// Stand-in for the Unity engine: value types and Mathf.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;
		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
		public static Vector2 right { get { return new Vector2(1f, 0f); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;
		public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
		public static Color green { get { return new Color(0f, 1f, 0f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
	}

	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}
		/// <summary>
		/// center and size are get-only in this stub, unlike Unity's Bounds, where both can be set.
		/// </summary>
		public Vector3 center { get; }
		public Vector3 size { get; }
		public Vector3 extents { get { return size * 0.5f; } }
	}

	public static class Mathf
	{
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static int Max(params int[] values)
		{
			int max = values.Length > 0 ? values[0] : 0;
			foreach (int v in values) { max = Max(max, v); }
			return max;
		}
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
	}
}
