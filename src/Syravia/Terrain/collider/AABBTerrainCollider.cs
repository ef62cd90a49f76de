using System;
using UnityEngine;
using Syravia.MathLib;
using Syravia.Terrain.chunk;

namespace Syravia.Terrain.collider
{
	/// <summary>
	/// Moves a box through the world's blocks: a move is cut short where the box would enter a
	/// solid block, axis by axis (y first, then x, then z), so the box slides along walls and rests
	/// on the ground.
	/// </summary>
	public class AABBTerrainCollider
	{
		// Faces closer than this count as touching, not overlapping, so a box resting exactly on
		// a face is not stuck in it.
		const float Skin = 0.0001f;

		public event Action<TerrainColliderHit> OnCollide;
		public bool debug;

		/// <summary>The box, relative to the position handed to ClipMove.</summary>
		public AABB aabb { get; set; }

		readonly IWorld world;

		public AABBTerrainCollider(AABB aabb, IWorld world)
		{
			this.aabb = aabb;
			this.world = world;
		}

		/// <summary>The part of delta the box at pos can move; flags say which sides were blocked.</summary>
		public Vector3 ClipMove(Vector3 pos, Vector3 delta, out CollisionFlags flags)
		{
			flags = CollisionFlags.None;
			Vector3 min = pos + aabb.min;
			Vector3 max = pos + aabb.max;
			int[] order = { 1, 0, 2 };
			foreach (int axis in order)
			{
				bool hit;
				float d = Clip(axis, delta[axis], min, max, out hit);
				if (hit)
				{
					if (axis != 1)
					{
						flags |= CollisionFlags.CollidedSides;
					}
					else if (delta.y < 0)
					{
						flags |= CollisionFlags.CollidedBelow;
					}
					else
					{
						flags |= CollisionFlags.CollidedAbove;
					}
				}
				delta[axis] = d;
				min[axis] += d;
				max[axis] += d;
			}
			return delta;
		}

		// How far along axis the box can go of d before a solid block; blocks it already overlaps
		// do not stop it, so a box stuck in the ground can still get out.
		float Clip(int axis, float d, Vector3 min, Vector3 max, out bool hit)
		{
			hit = false;
			if (d == 0)
			{
				return 0;
			}
			int a1 = (axis + 1) % 3;
			int a2 = (axis + 2) % 3;
			int lo1 = Mathf.FloorToInt(min[a1] + Skin), hi1 = Mathf.CeilToInt(max[a1] - Skin) - 1;
			int lo2 = Mathf.FloorToInt(min[a2] + Skin), hi2 = Mathf.CeilToInt(max[a2] - Skin) - 1;
			if (d > 0)
			{
				int last = Mathf.CeilToInt(max[axis] + d) - 1;
				for (int v = Mathf.CeilToInt(max[axis] - Skin); v <= last; v++)
				{
					if (Blocked(axis, v, a1, lo1, hi1, a2, lo2, hi2))
					{
						hit = true;
						return Math.Max(0, v - max[axis]);
					}
				}
			}
			else
			{
				int last = Mathf.FloorToInt(min[axis] + d);
				for (int v = Mathf.FloorToInt(min[axis] + Skin) - 1; v >= last; v--)
				{
					if (Blocked(axis, v, a1, lo1, hi1, a2, lo2, hi2))
					{
						hit = true;
						return Math.Min(0, v + 1 - min[axis]);
					}
				}
			}
			return d;
		}

		// Whether any block in the slice at v along axis is solid; each one found is reported.
		bool Blocked(int axis, int v, int a1, int lo1, int hi1, int a2, int lo2, int hi2)
		{
			bool blocked = false;
			int[] c = new int[3];
			c[axis] = v;
			for (c[a1] = lo1; c[a1] <= hi1; c[a1]++)
			{
				for (c[a2] = lo2; c[a2] <= hi2; c[a2]++)
				{
					Block b = world[c[0], c[1], c[2]];
					if (b.IsSolid)
					{
						blocked = true;
						Vector3i voxel = new Vector3i(c[0], c[1], c[2]);
						if (debug)
						{
							Debug.Log("TERRAIN: blocked by " + b.type + " at " + voxel);
						}
						if (OnCollide != null)
						{
							OnCollide(new TerrainColliderHit(voxel, b));
						}
					}
				}
			}
			return blocked;
		}
	}
}
