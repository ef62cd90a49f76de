using System;
using UnityEngine;

namespace Syravia.MathLib
{
	/// <summary>
	/// 3D gradient (Perlin) noise seeded from a Prng: smooth, about -1..1, 0 at every integer
	/// lattice point.
	/// </summary>
	public class Noise3D
	{
		readonly int[] perm = new int[512];

		public Noise3D(Prng prng)
		{
			for (int i = 0; i < 256; i++)
			{
				perm[i] = i;
			}
			// Fisher-Yates shuffle driven by the seed; salt 3 keeps it apart from Noise2D's table.
			for (int i = 255; i > 0; i--)
			{
				int j = ((prng.Hash2dByte(i, 3) << 8) | prng.Hash2dByte(3, i)) % (i + 1);
				int t = perm[i];
				perm[i] = perm[j];
				perm[j] = t;
			}
			for (int i = 0; i < 256; i++)
			{
				perm[i + 256] = perm[i];
			}
		}

		/// <summary>Three unrelated noise values at the same point (the others are sampled far away).</summary>
		public Vector3 Noise3(float x, float y, float z)
		{
			return new Vector3(Noise(x, y, z), Noise(x + 57.31, y + 19.73, z + 91.17), Noise(x + 113.9, y + 71.43, z + 37.61));
		}

		public float Noise(double x, double y, double z)
		{
			double fx = Math.Floor(x);
			double fy = Math.Floor(y);
			double fz = Math.Floor(z);
			int ix = (int)((long)fx & 255);
			int iy = (int)((long)fy & 255);
			int iz = (int)((long)fz & 255);
			float tx = (float)(x - fx);
			float ty = (float)(y - fy);
			float tz = (float)(z - fz);
			float u = Fade(tx);
			float v = Fade(ty);
			float w = Fade(tz);

			int a = perm[ix] + iy, aa = perm[a] + iz, ab = perm[a + 1] + iz;
			int b = perm[ix + 1] + iy, ba = perm[b] + iz, bb = perm[b + 1] + iz;

			return Lerp(w,
				Lerp(v, Lerp(u, Grad(perm[aa], tx, ty, tz), Grad(perm[ba], tx - 1, ty, tz)),
					Lerp(u, Grad(perm[ab], tx, ty - 1, tz), Grad(perm[bb], tx - 1, ty - 1, tz))),
				Lerp(v, Lerp(u, Grad(perm[aa + 1], tx, ty, tz - 1), Grad(perm[ba + 1], tx - 1, ty, tz - 1)),
					Lerp(u, Grad(perm[ab + 1], tx, ty - 1, tz - 1), Grad(perm[bb + 1], tx - 1, ty - 1, tz - 1))));
		}

		static float Fade(float t)
		{
			return t * t * t * (t * (t * 6 - 15) + 10);
		}

		static float Lerp(float t, float a, float b)
		{
			return a + t * (b - a);
		}

		// One of the 12 cube-edge directions, picked by the hash.
		static float Grad(int hash, float x, float y, float z)
		{
			int h = hash & 15;
			float u = h < 8 ? x : y;
			float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
			return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
		}
	}
}
