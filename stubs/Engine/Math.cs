// Stand-in for the Unity engine's math value types: Vector2/3/4, Quaternion, Rect, Color, Color32, RectOffset,
// Mathf and Random (only the members the game calls).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float a_fX, float a_fY) { x = a_fX; y = a_fY; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public static implicit operator Vector3(Vector2 a_v) { return new Vector3(a_v.x, a_v.y, 0f); }
		public static implicit operator Vector2(Vector3 a_v) { return new Vector2(a_v.x, a_v.y); }

		/// <summary>
		/// Equality is exact per component; Unity's Vector2 == also treats nearly equal vectors as
		/// equal, so values that differ only by rounding error compare unequal here.
		/// </summary>
		public static bool operator ==(Vector2 a_a, Vector2 a_b) { return a_a.x == a_b.x && a_a.y == a_b.y; }
		public static bool operator !=(Vector2 a_a, Vector2 a_b) { return !(a_a == a_b); }
		public override bool Equals(object a_other) { return a_other is Vector2 && this == (Vector2)a_other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float a_fX, float a_fY, float a_fZ) { x = a_fX; y = a_fY; z = a_fZ; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public static Vector3 Scale(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x * a_b.x, a_a.y * a_b.y, a_a.z * a_b.z); }

		public static Vector3 operator +(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x + a_b.x, a_a.y + a_b.y, a_a.z + a_b.z); }
		public static Vector3 operator -(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x - a_b.x, a_a.y - a_b.y, a_a.z - a_b.z); }
		public static Vector3 operator *(Vector3 a_a, float a_f) { return new Vector3(a_a.x * a_f, a_a.y * a_f, a_a.z * a_f); }
		/// <summary>
		/// Exact as in Vector2 above, where Unity's Vector3 == also accepts a tiny difference
		/// between the vectors.
		/// </summary>
		public static bool operator ==(Vector3 a_a, Vector3 a_b) { return a_a.x == a_b.x && a_a.y == a_b.y && a_a.z == a_b.z; }
		public static bool operator !=(Vector3 a_a, Vector3 a_b) { return !(a_a == a_b); }
		public override bool Equals(object a_other) { return a_other is Vector3 && this == (Vector3)a_other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float a_fX, float a_fY, float a_fZ, float a_fW) { x = a_fX; y = a_fY; z = a_fZ; w = a_fW; }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float a_fX, float a_fY, float a_fZ, float a_fW) { x = a_fX; y = a_fY; z = a_fZ; w = a_fW; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Unity's order: rotate about z, then x, then y.
		public static Quaternion Euler(float a_fX, float a_fY, float a_fZ)
		{
			double dX = a_fX * Math.PI / 360.0, dY = a_fY * Math.PI / 360.0, dZ = a_fZ * Math.PI / 360.0;
			Quaternion qX = new Quaternion((float)Math.Sin(dX), 0f, 0f, (float)Math.Cos(dX));
			Quaternion qY = new Quaternion(0f, (float)Math.Sin(dY), 0f, (float)Math.Cos(dY));
			Quaternion qZ = new Quaternion(0f, 0f, (float)Math.Sin(dZ), (float)Math.Cos(dZ));
			return qY * qX * qZ;
		}

		public static Quaternion Euler(Vector3 a_v) { return Euler(a_v.x, a_v.y, a_v.z); }

		public Vector3 eulerAngles
		{
			get
			{
				// Inverse of Euler above (y * x * z order).
				double dSinX = 2.0 * (w * x - y * z);
				double dX = Math.Abs(dSinX) >= 1.0 ? Math.Sign(dSinX) * Math.PI / 2 : Math.Asin(dSinX);
				double dY = Math.Atan2(2.0 * (w * y + x * z), 1.0 - 2.0 * (x * x + y * y));
				double dZ = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (x * x + z * z));
				return new Vector3(Degrees(dX), Degrees(dY), Degrees(dZ));
			}
			set { this = Euler(value); }
		}

		static float Degrees(double a_dRad)
		{
			double dDeg = a_dRad * 180.0 / Math.PI;
			if (dDeg < 0)
				dDeg += 360.0;
			return (float)dDeg;
		}

		public static Quaternion operator *(Quaternion a_a, Quaternion a_b)
		{
			return new Quaternion(
				a_a.w * a_b.x + a_a.x * a_b.w + a_a.y * a_b.z - a_a.z * a_b.y,
				a_a.w * a_b.y + a_a.y * a_b.w + a_a.z * a_b.x - a_a.x * a_b.z,
				a_a.w * a_b.z + a_a.z * a_b.w + a_a.x * a_b.y - a_a.y * a_b.x,
				a_a.w * a_b.w - a_a.x * a_b.x - a_a.y * a_b.y - a_a.z * a_b.z);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float a_fX, float a_fY, float a_fWidth, float a_fHeight) { x = a_fX; y = a_fY; width = a_fWidth; height = a_fHeight; }
		public Rect(Rect a_source) { x = a_source.x; y = a_source.y; width = a_source.width; height = a_source.height; }

		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float a_fR, float a_fG, float a_fB, float a_fA) { r = a_fR; g = a_fG; b = a_fB; a = a_fA; }
		public Color(float a_fR, float a_fG, float a_fB) : this(a_fR, a_fG, a_fB, 1f) { }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color Lerp(Color a_a, Color a_b, float a_fT)
		{
			a_fT = Mathf.Clamp01(a_fT);
			return new Color(a_a.r + (a_b.r - a_a.r) * a_fT, a_a.g + (a_b.g - a_a.g) * a_fT, a_a.b + (a_b.b - a_a.b) * a_fT, a_a.a + (a_b.a - a_a.a) * a_fT);
		}

		public static Color operator +(Color a_a, Color a_b) { return new Color(a_a.r + a_b.r, a_a.g + a_b.g, a_a.b + a_b.b, a_a.a + a_b.a); }
		public static Color operator /(Color a_a, float a_f) { return new Color(a_a.r / a_f, a_a.g / a_f, a_a.b / a_f, a_a.a / a_f); }
		/// <summary>
		/// Equality is exact per channel; Unity compares colors approximately, so two colors that
		/// differ only by float rounding match there but not here.
		/// </summary>
		public static bool operator ==(Color a_a, Color a_b) { return a_a.r == a_b.r && a_a.g == a_b.g && a_a.b == a_b.b && a_a.a == a_b.a; }
		public static bool operator !=(Color a_a, Color a_b) { return !(a_a == a_b); }
		public override bool Equals(object a_other) { return a_other is Color && this == (Color)a_other; }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

		public static implicit operator Color32(Color a_c)
		{
			return new Color32((byte)Mathf.Round(Mathf.Clamp01(a_c.r) * 255f), (byte)Mathf.Round(Mathf.Clamp01(a_c.g) * 255f),
				(byte)Mathf.Round(Mathf.Clamp01(a_c.b) * 255f), (byte)Mathf.Round(Mathf.Clamp01(a_c.a) * 255f));
		}

		public static implicit operator Color(Color32 a_c) { return new Color(a_c.r / 255f, a_c.g / 255f, a_c.b / 255f, a_c.a / 255f); }

		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte a_r, byte a_g, byte a_b, byte a_a) { r = a_r; g = a_g; b = a_b; a = a_a; }
	}

	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset() { }
		public RectOffset(int a_nLeft, int a_nRight, int a_nTop, int a_nBottom) { left = a_nLeft; right = a_nRight; top = a_nTop; bottom = a_nBottom; }
	}

	public static class Mathf
	{
		public static float Abs(float a_f) { return Math.Abs(a_f); }
		public static int Abs(int a_n) { return Math.Abs(a_n); }
		public static float Max(float a_a, float a_b) { return a_a > a_b ? a_a : a_b; }
		public static int Max(int a_a, int a_b) { return a_a > a_b ? a_a : a_b; }
		public static float Min(float a_a, float a_b) { return a_a < a_b ? a_a : a_b; }
		public static int Min(int a_a, int a_b) { return a_a < a_b ? a_a : a_b; }
		public static float Sqrt(float a_f) { return (float)Math.Sqrt(a_f); }
		public static float Floor(float a_f) { return (float)Math.Floor(a_f); }
		public static float Ceil(float a_f) { return (float)Math.Ceiling(a_f); }
		public static float Round(float a_f) { return (float)Math.Round(a_f); }
		internal static int Clamp(int a_n, int a_nMin, int a_nMax) { return a_n < a_nMin ? a_nMin : (a_n > a_nMax ? a_nMax : a_n); }
		internal static float Clamp01(float a_f) { return a_f < 0f ? 0f : (a_f > 1f ? 1f : a_f); }
	}

	public static class Random
	{
		static readonly System.Random s_random = new System.Random();

		// The upper bound is exclusive for ints (and an empty range gives the lower bound).
		public static int Range(int a_nMin, int a_nMax) { return a_nMax <= a_nMin ? a_nMin : s_random.Next(a_nMin, a_nMax); }

		// Both bounds inclusive for floats.
		public static float Range(float a_fMin, float a_fMax) { return a_fMin + (float)s_random.NextDouble() * (a_fMax - a_fMin); }
	}
}
