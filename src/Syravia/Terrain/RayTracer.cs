using System.Collections.Generic;
using UnityEngine;

namespace Syravia.Terrain
{
	/// <summary>Walks the blocks a ray passes through, nearest first.</summary>
	public static class RayTracer
	{
		public struct Hit
		{
			public int x;
			public int y;
			public int z;
		}

		/// <summary>
		/// Every block the line from start along ray enters, in order. The walk goes on past the
		/// end of ray, so the caller stops it; a zero ray gives only the start block.
		/// </summary>
		public static IEnumerable<Hit> trace(Vector3 start, Vector3 ray)
		{
			Hit hit = new Hit();
			hit.x = Mathf.FloorToInt(start.x);
			hit.y = Mathf.FloorToInt(start.y);
			hit.z = Mathf.FloorToInt(start.z);
			int stepX = ray.x > 0 ? 1 : ray.x < 0 ? -1 : 0;
			int stepY = ray.y > 0 ? 1 : ray.y < 0 ? -1 : 0;
			int stepZ = ray.z > 0 ? 1 : ray.z < 0 ? -1 : 0;
			// How far along the ray (in units of ray) the next face on each axis is, and the
			// distance between faces.
			float tMaxX = Next(start.x, hit.x, stepX, ray.x);
			float tMaxY = Next(start.y, hit.y, stepY, ray.y);
			float tMaxZ = Next(start.z, hit.z, stepZ, ray.z);
			float tDeltaX = stepX != 0 ? Mathf.Abs(1f / ray.x) : float.PositiveInfinity;
			float tDeltaY = stepY != 0 ? Mathf.Abs(1f / ray.y) : float.PositiveInfinity;
			float tDeltaZ = stepZ != 0 ? Mathf.Abs(1f / ray.z) : float.PositiveInfinity;
			yield return hit;
			if (stepX == 0 && stepY == 0 && stepZ == 0)
			{
				yield break;
			}
			while (true)
			{
				if (tMaxX <= tMaxY && tMaxX <= tMaxZ)
				{
					hit.x += stepX;
					tMaxX += tDeltaX;
				}
				else if (tMaxY <= tMaxZ)
				{
					hit.y += stepY;
					tMaxY += tDeltaY;
				}
				else
				{
					hit.z += stepZ;
					tMaxZ += tDeltaZ;
				}
				yield return hit;
			}
		}

		static float Next(float start, int cell, int step, float dir)
		{
			if (step > 0)
			{
				return (cell + 1 - start) / dir;
			}
			if (step < 0)
			{
				return (start - cell) / -dir;
			}
			return float.PositiveInfinity;
		}
	}
}
