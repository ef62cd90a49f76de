using Syravia.Terrain.chunk;

namespace Syravia.Terrain.util
{
	/// <summary>
	/// Run-length code of the light in a box of blocks, one row of runs for each (a,b) along the
	/// third axis; filled like RLE3D.
	/// </summary>
	public class LightRLE3D
	{
		public readonly int sizeA;
		public readonly int sizeB;
		public readonly int sizeC;
		public readonly BlockLight[][] lights;
		public readonly int[][] runs;
		public readonly int[] counts;

		public LightRLE3D(int a, int b, int c)
		{
			sizeA = a;
			sizeB = b;
			sizeC = c;
			lights = new BlockLight[a * b][];
			runs = new int[a * b][];
			counts = new int[a * b];
			for (int i = 0; i < lights.Length; i++)
			{
				lights[i] = new BlockLight[c];
				runs[i] = new int[c];
			}
		}

		public void Reset()
		{
			for (int i = 0; i < counts.Length; i++)
			{
				counts[i] = 0;
			}
		}

		public void Add(int a, int b, BlockLight light, int run)
		{
			int row = a * sizeB + b;
			int n = counts[row];
			if (n > 0)
			{
				BlockLight last = lights[row][n - 1];
				if (last.R == light.R && last.G == light.G && last.B == light.B && last.S == light.S)
				{
					runs[row][n - 1] += run;
					return;
				}
			}
			lights[row][n] = light;
			runs[row][n] = run;
			counts[row] = n + 1;
		}

		/// <summary>A copy holding just the runs, which stays valid when this one is Reset and reused.</summary>
		public LightRLE3D compress()
		{
			LightRLE3D res = new LightRLE3D(sizeA, sizeB, 0);
			for (int i = 0; i < counts.Length; i++)
			{
				int n = counts[i];
				res.lights[i] = new BlockLight[n];
				res.runs[i] = new int[n];
				System.Array.Copy(lights[i], res.lights[i], n);
				System.Array.Copy(runs[i], res.runs[i], n);
				res.counts[i] = n;
			}
			return res;
		}
	}
}
