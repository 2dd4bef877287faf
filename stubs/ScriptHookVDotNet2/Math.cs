// Stand-in for ScriptHookVDotNet's v2 API, GTA.Math: the vectors the project calls.
namespace GTA.Math
{
	public struct Vector2
	{
		public float X, Y;

		public Vector2(float x, float y) { X = x; Y = y; }
	}

	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

		public static Vector3 Zero { get { return new Vector3(); } }
		public static Vector3 WorldUp { get { return new Vector3(0, 0, 1); } }
		public static Vector3 WorldDown { get { return new Vector3(0, 0, -1); } }
		public static Vector3 WorldNorth { get { return new Vector3(0, 1, 0); } }
		public static Vector3 WorldEast { get { return new Vector3(1, 0, 0); } }

		public float Length() { return (float)System.Math.Sqrt(X * X + Y * Y + Z * Z); }
		public float DistanceTo(Vector3 position) { return (position - this).Length(); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static Vector3 operator *(Vector3 a, float scale) { return new Vector3(a.X * scale, a.Y * scale, a.Z * scale); }
	}
}
