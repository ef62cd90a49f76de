using System.Text;

namespace Syravia.MathLib
{
	/// <summary>
	/// Hashes of integer coordinates, fixed by the seed string: the same seed and coordinates give the
	/// same byte in every run, which is what makes a world reproducible from its seed.
	/// </summary>
	public class Prng
	{
		// Each family of hashes gets its own salt, so that for example Hash3dByte(x,y,z) and
		// HashToByte(x,y,z) are unrelated rolls.
		const uint Salt2d = 0x68E31DA4, Salt3d = 0xB5297A4D, SaltTo2 = 0x1B56C4E9, SaltTo3 = 0x3C6EF372;

		readonly uint seed;

		public Prng(string seed)
		{
			// FNV-1a over the UTF-8 bytes; string.GetHashCode differs from run to run.
			uint h = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(seed))
			{
				h = (h ^ b) * 16777619;
			}
			this.seed = h;
		}

		public byte Hash2dByte(int x, int y)
		{
			return (byte)Hash(x, y, 0, Salt2d);
		}

		public byte Hash3dByte(int x, int y, int z)
		{
			return (byte)Hash(x, y, z, Salt3d);
		}

		public byte HashToByte(int x, int y)
		{
			return (byte)Hash(x, y, 0, SaltTo2);
		}

		public byte HashToByte(int x, int y, int z)
		{
			return (byte)Hash(x, y, z, SaltTo3);
		}

		uint Hash(int x, int y, int z, uint salt)
		{
			uint h = seed ^ salt;
			h = Mix(h + (uint)x * 0x9E3779B1);
			h = Mix(h + (uint)y * 0x85EBCA77);
			h = Mix(h + (uint)z * 0xC2B2AE3D);
			return h;
		}

		static uint Mix(uint h)
		{
			h ^= h >> 16;
			h *= 0x7FEB352D;
			h ^= h >> 15;
			h *= 0x846CA68B;
			h ^= h >> 16;
			return h;
		}
	}
}
