using System;
using UnityEngine;

namespace Syravia.Terrain.chunk
{
	/// <summary>One structure of a set, as a text asset (see StructureLoader for its form).</summary>
	[Serializable]
	public class StructurePlacement
	{
		public TextAsset structure;
	}
}
