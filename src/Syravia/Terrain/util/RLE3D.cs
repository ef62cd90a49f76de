namespace Syravia.Terrain.util
{
	/// <summary>
	/// Run-length code of a box of block ids, one row of runs for each (a,b) along the third axis.
	/// A row is filled in order by Add; equal neighbours join into one run.
	/// </summary>
	public class RLE3D
	{
		public readonly int sizeA;
		public readonly int sizeB;
		public readonly int sizeC;
		/// <summary>Row (a,b) is row a*sizeB+b; its runs are ids[row][0..counts[row]) with their lengths.</summary>
		public readonly byte[][] ids;
		public readonly int[][] runs;
		public readonly int[] counts;

		public RLE3D(int a, int b, int c)
		{
			sizeA = a;
			sizeB = b;
			sizeC = c;
			ids = new byte[a * b][];
			runs = new int[a * b][];
			counts = new int[a * b];
			for (int i = 0; i < ids.Length; i++)
			{
				ids[i] = new byte[c];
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

		public void Add(int a, int b, byte id, int run)
		{
			int row = a * sizeB + b;
			int n = counts[row];
			if (n > 0 && ids[row][n - 1] == id)
			{
				runs[row][n - 1] += run;
				return;
			}
			ids[row][n] = id;
			runs[row][n] = run;
			counts[row] = n + 1;
		}

		/// <summary>A copy holding just the runs, which stays valid when this one is Reset and reused.</summary>
		public RLE3D compress()
		{
			RLE3D res = new RLE3D(sizeA, sizeB, 0);
			for (int i = 0; i < counts.Length; i++)
			{
				int n = counts[i];
				res.ids[i] = new byte[n];
				res.runs[i] = new int[n];
				System.Array.Copy(ids[i], res.ids[i], n);
				System.Array.Copy(runs[i], res.runs[i], n);
				res.counts[i] = n;
			}
			return res;
		}
	}
}
