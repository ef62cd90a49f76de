using UnityEngine;

namespace Syravia.MathLib
{
	/// <summary>Axis-aligned box given by its lowest and highest corners.</summary>
	public struct AABB
	{
		public Vector3 min;
		public Vector3 max;

		public AABB(Vector3 min, Vector3 max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
