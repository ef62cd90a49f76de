using System;
using UnityEngine;

namespace Syravia.MathLib
{
	/// <summary>
	/// 2D gradient (Perlin) noise seeded from a Prng: smooth, about -1..1, 0 at every integer
	/// lattice point, with its slope available through DNoise.
	/// </summary>
	public class Noise2D
	{
		/// <summary>Noise value and its partial derivatives along x and y.</summary>
		public struct Value
		{
			public float value;
			public float dx;
			public float dy;
		}

		static readonly float[] gx = { 1, -1, 1, -1, 1, -1, 0, 0 };
		static readonly float[] gy = { 1, 1, -1, -1, 0, 0, 1, -1 };

		readonly int[] perm = new int[512];

		public Noise2D(Prng prng)
		{
			for (int i = 0; i < 256; i++)
			{
				perm[i] = i;
			}
			// Fisher-Yates shuffle driven by the seed; salt 2 keeps it apart from Noise3D's table.
			for (int i = 255; i > 0; i--)
			{
				int j = ((prng.Hash2dByte(i, 2) << 8) | prng.Hash2dByte(2, i)) % (i + 1);
				int t = perm[i];
				perm[i] = perm[j];
				perm[j] = t;
			}
			for (int i = 0; i < 256; i++)
			{
				perm[i + 256] = perm[i];
			}
		}

		public float Noise(double x, double y)
		{
			return DNoise(x, y).value;
		}

		/// <summary>Two unrelated noise values at the same point (the second is sampled far away).</summary>
		public Vector2 Noise2(double x, double y)
		{
			return new Vector2(Noise(x, y), Noise(x + 47.13, y + 89.27));
		}

		public Value DNoise(double x, double y)
		{
			double fx = Math.Floor(x);
			double fy = Math.Floor(y);
			int ix = (int)((long)fx & 255);
			int iy = (int)((long)fy & 255);
			float tx = (float)(x - fx);
			float ty = (float)(y - fy);

			int a = perm[perm[ix] + iy] & 7;
			int b = perm[perm[ix + 1] + iy] & 7;
			int c = perm[perm[ix] + iy + 1] & 7;
			int d = perm[perm[ix + 1] + iy + 1] & 7;

			float va = gx[a] * tx + gy[a] * ty;
			float vb = gx[b] * (tx - 1) + gy[b] * ty;
			float vc = gx[c] * tx + gy[c] * (ty - 1);
			float vd = gx[d] * (tx - 1) + gy[d] * (ty - 1);

			// Quintic fade and its derivative.
			float u = tx * tx * tx * (tx * (tx * 6 - 15) + 10);
			float v = ty * ty * ty * (ty * (ty * 6 - 15) + 10);
			float du = 30 * tx * tx * (tx - 1) * (tx - 1);
			float dv = 30 * ty * ty * (ty - 1) * (ty - 1);

			float k = va - vb - vc + vd;
			Value res = new Value();
			res.value = va + u * (vb - va) + v * (vc - va) + u * v * k;
			res.dx = gx[a] + u * (gx[b] - gx[a]) + v * (gx[c] - gx[a]) + u * v * (gx[a] - gx[b] - gx[c] + gx[d]) + du * (vb - va + v * k);
			res.dy = gy[a] + u * (gy[b] - gy[a]) + v * (gy[c] - gy[a]) + u * v * (gy[a] - gy[b] - gy[c] + gy[d]) + dv * (vc - va + u * k);
			return res;
		}
	}
}
