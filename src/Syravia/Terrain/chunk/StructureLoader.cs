using System;
using System.Collections.Generic;
using UnityEngine;
using Syravia.MathLib;

namespace Syravia.Terrain.chunk
{
	/// <summary>
	/// Base for components that read structures from text assets. The text form:
	/// <code>
	/// # comment
	/// block M MarbleBlock      (a character and the block kind it stands for)
	/// layer                    (starts the next layer up; the first is y 0)
	/// MMMMM                    (a row along x; the next row is the next z)
	/// </code>
	/// A '-' or a character with no block line leaves the ground as it is.
	/// </summary>
	public class StructureLoader : MonoBehaviour
	{
		/// <summary>The structure in asset, read once and then taken from cache.</summary>
		public CompressedStructure Load(Dictionary<TextAsset, CompressedStructure> cache, TextAsset asset)
		{
			CompressedStructure res;
			if (cache.TryGetValue(asset, out res))
			{
				return res;
			}
			Dictionary<char, Block> legend = new Dictionary<char, Block>();
			List<Vector3i> positions = new List<Vector3i>();
			List<Block> blocks = new List<Block>();
			int y = -1;
			int z = 0;
			foreach (string raw in asset.text.Split('\n'))
			{
				string line = raw.TrimEnd('\r', ' ', '\t');
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				if (line.StartsWith("block "))
				{
					string[] parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					BlockType type = parts.Length == 3 && parts[1].Length == 1 ? BlockTypes.GetByName(parts[2]) : null;
					if (type == null)
					{
						throw new FormatException(asset.name + ": bad block line '" + line + "'");
					}
					legend[parts[1][0]] = new Block(type);
					continue;
				}
				if (line == "layer")
				{
					y++;
					z = 0;
					continue;
				}
				if (y < 0)
				{
					throw new FormatException(asset.name + ": a row before the first layer");
				}
				for (int x = 0; x < line.Length; x++)
				{
					Block b;
					if (legend.TryGetValue(line[x], out b))
					{
						positions.Add(new Vector3i(x, y, z));
						blocks.Add(b);
					}
				}
				z++;
			}
			res = new CompressedStructure(positions, blocks);
			cache[asset] = res;
			return res;
		}
	}
}
