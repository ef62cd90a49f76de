using System.Collections.Generic;

namespace Syravia.MathLib
{
	/// <summary>Compares block coordinates without boxing them, for hash sets and dictionaries.</summary>
	public class Vector3iEqualityComparer : IEqualityComparer<Vector3i>
	{
		public bool Equals(Vector3i a, Vector3i b)
		{
			return a == b;
		}

		public int GetHashCode(Vector3i v)
		{
			return v.GetHashCode();
		}
	}
}
