using UnityEngine;

namespace Syravia.MathLib
{
	/// <summary>
	/// Integer block coordinate. Block (x,y,z) fills the unit cube from (x,y,z) to (x+1,y+1,z+1).
	/// </summary>
	public struct Vector3i
	{
		public int X;
		public int Y;
		public int Z;

		public static readonly Vector3i Zero = new Vector3i(0, 0, 0);

		public Vector3i(int x, int y, int z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		/// <summary>The block that contains the point.</summary>
		public static Vector3i Floor(Vector3 v)
		{
			return new Vector3i(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y), Mathf.FloorToInt(v.z));
		}

		public static Vector3i MinAxis(Vector3i a, Vector3i b)
		{
			return new Vector3i(a.X < b.X ? a.X : b.X, a.Y < b.Y ? a.Y : b.Y, a.Z < b.Z ? a.Z : b.Z);
		}

		public static Vector3i MaxAxis(Vector3i a, Vector3i b)
		{
			return new Vector3i(a.X > b.X ? a.X : b.X, a.Y > b.Y ? a.Y : b.Y, a.Z > b.Z ? a.Z : b.Z);
		}

		/// <summary>Arithmetic shift, so -1 >> 5 is -1: the index of the chunk holding the block.</summary>
		public Vector3i ShiftRight(int bits)
		{
			return new Vector3i(X >> bits, Y >> bits, Z >> bits);
		}

		public static bool operator ==(Vector3i a, Vector3i b)
		{
			return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
		}

		public static bool operator !=(Vector3i a, Vector3i b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return o is Vector3i && this == (Vector3i)o;
		}

		public override int GetHashCode()
		{
			return X * 73856093 ^ Y * 19349663 ^ Z * 83492791;
		}

		public override string ToString()
		{
			return string.Format("({0}, {1}, {2})", X, Y, Z);
		}
	}
}
