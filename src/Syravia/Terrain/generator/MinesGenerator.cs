/*
 * Generates 32x32x32 chunks. generate first stamps structures picked by structureIndex into a
 * fresh block array. It then fills each cell from persisted data, the stamped structure or the
 * ground generator, in that order of priority, while building run-length encodings of block IDs
 * and sunlight. CalculateLayer always returns the lithosphere generators with a zero offset, so
 * get, GetEnvironment and GetTerrainHeight read the same terrain at every height. Structure
 * choice, rotation and offsets come from Prng hashes of cell coordinates.
 */
using System.Collections.Generic;

using Syravia.Terrain.chunk;
using Syravia.Terrain.util;
using Syravia.MathLib;

namespace Syravia.Terrain.generator
{
	public class MinesGenerator : IChunkGenerator
	{
		// 高度密度调整
		const float HEIGHTDENSITYADJUST = -0.05f;
		// 深度
		const int HellDepth = -300;
		
		const int MoriaDepth = -150;
        //上方空间
		const int ForgottenSkyHeight = 150;
		//上方空间的厚度
		const int ForgottenSkyThickness = 3;
		
		IMapGenerator mapGenerator;
		IGroundGenerator groundGenerator;
		IMapGenerator stratosphereMapGenerator;
		IGroundGenerator stratosphereGenerator;

		int yadj;
		Noise3D noise3d;
		Noise2D noise2d;
		Prng prng;
		IMapGenerator litosphereMapGenerator;
		IGroundGenerator litosphereGenerator;
		IStructureIndex structureIndex;
		/// <summary>
		/// Shared across calls and reset at the start of each generate, so two generate calls must
		/// not run at once on one instance.
		/// </summary>
		RLE3D staticRunLengthX = new RLE3D(32, 32, 32);
		RLE3D staticRunLengthZ = new RLE3D(32, 32, 32);
		LightRLE3D staticLightRunLengthX = new LightRLE3D(32, 32, 32);
		
		public MinesGenerator(string seed, IStructureIndex structureIndex)
		{
			this.prng = new Prng(seed);
			this.noise3d = new Noise3D(prng);
			this.noise2d = new Noise2D(prng);
			this.litosphereMapGenerator = new MinesSphereMapGenerator(prng);
			this.litosphereGenerator = new MinesSphereGenerator(prng);
			this.structureIndex = structureIndex;
		}
		
		private static float clamp(float v, float min, float max)
		{
			return v < min?min:v > max?max:v;
		}
		
		// 计算Layer 返回对应生成器和地图生成器且深度为0 即天地各占一半高度
		private void CalculateLayer(int y1, out IGroundGenerator groundGenerator, out IMapGenerator mapGenerator, out int yadj)
		{
			// y1 is ignored: every height gets the lithosphere generators and an offset of 0.
			groundGenerator = this.litosphereGenerator;
			mapGenerator = this.litosphereMapGenerator;
			yadj = 0;
		}
		
		public Block get(int x, int y, int z)
		{
			IMapGenerator mapGenerator;
			IGroundGenerator groundGenerator;
			CalculateLayer(y, out groundGenerator, out mapGenerator, out this.yadj);
			SurfaceProperties props = mapGenerator.GetArea(x, z);
			Block b = groundGenerator.GenerateBlock(x, y - this.yadj, z, ref props);
			return b;
		}
		
		public Chunk generate(int x1, int y1, int z1, ChunkPersistence persisted)
		{
			Block[,,] blocks = new Block[32,32,32];
			// 计算层得到地质图和地面生成器 及y偏移
			CalculateLayer(y1, out this.groundGenerator, out this.mapGenerator, out this.yadj);
			// generate stores the generators and yadj in fields because PlaceStructure reads them
			// from there. The shared encoders are then reset so that no runs carry over from the
			// previous chunk.
			this.staticRunLengthX.Reset();
			this.staticRunLengthZ.Reset();
			this.staticLightRunLengthX.Reset();
			HashSet<Vector3i> spawners = new HashSet<Vector3i>(new Vector3iEqualityComparer());
			int x2 = x1 + blocks.GetLength(0);
			int y2 = y1 + blocks.GetLength(1);
			int z2 = z1 + blocks.GetLength(2);
			// Becomes true at the first visible block; if it stays false, the Chunk is marked
			// empty.
			bool anyVisible = false;
			// 获取持久化区块
			ChunkPersistence.Iterator iterator = persisted.iterator();
			// 放置结构
			this.PlaceStructures(x1, y1, z1, blocks);
			// Each iterator.next() call yields the next persisted block, taken in x, then z, then
			// y order. Reordering these loops would change which cell each persisted block lands
			// in.
			for (int x = x1; x < x2; x ++)
			{
				int i = x - x1;
				for (int z = z1; z < z2; z ++)
				{
					int k = z - z1;
					SurfaceProperties props = this.mapGenerator.GetArea(x, z);
					BlockLight sun = BlockLight.DARK;
					for (int y = y1; y < y2; y ++)
					{
						int j = y - y1;
						Block b = iterator.next();
						if (b.id == global::Syravia.Terrain.chunk.BlockTypes.Unknown.id)
						{
							//用已放置结构的去替换地形
							b = blocks[i, j, k];
						}
						if (b.id == global::Syravia.Terrain.chunk.BlockTypes.Unknown.id)
						{
							//仍然未知，使用地面生成器去生成
							b = this.groundGenerator.GenerateBlock(x, y - this.yadj, z, ref props);
						}
						BlockType bt = b.type;
						//两个方向的游程编码
						this.staticRunLengthX.Add(j, k, b.id, 1);
						this.staticRunLengthZ.Add(i, j, b.id, 1);
						// 计算光量：亮度减去方块的不透明度再减一
						sun -= (b.Opacity + 1);
						// Sunlight starts dark at the bottom of each column and loses opacity + 1
						// per block going up, but never falls below the block's own light. For
						// example, a block emitting 5 stores 5, and transparent blocks above it
						// store 4, then 3.
						sun = sun.max(b.light);
						b.light = sun;
						this.staticLightRunLengthX.Add(j, k, b.light, 1);
						
						if (bt.spawner)
						{
							spawners.Add(new Vector3i(i, j, k));
						}
						blocks[i,j,k] = b;
						//如果是可见的方块
						anyVisible |= bt.visible;
					}
				}
			}
			//返回区块
			return new Chunk(x1, y1, z1, blocks, this.staticRunLengthX.compress(), this.staticRunLengthZ.compress(), this.staticLightRunLengthX.compress(), spawners, persisted)
				{
					empty = !anyVisible
				};
		}
		//获取地形高度  图层中的高度
		public float GetTerrainHeight(int x, int z)
		{
			return this.litosphereMapGenerator.GetArea(x, z).height;
		}
		
		public SurfaceProperties GetEnvironment(int x, int y, int z, out int adjy)
		{
			IMapGenerator mapGenerator;
			IGroundGenerator groundGenerator;
			this.CalculateLayer(y, out groundGenerator, out mapGenerator, out adjy);
			return mapGenerator.GetArea(x, z);
		}
		
		private void PlaceStructures(int x1, int y1, int z1, Block[,,] blocks)
		{
			//原点附近的区块不放置结构
			if (-10 < x1 && x1 < 10 && z1 > -10 && z1 < 10)
			{
				// Chunks whose x1 and z1 both lie strictly between -10 and 10 get no structures.
				return;
			}
			// dx and dz take the values 0 and 16, giving four 16x16 cells on layer 2 (shift 4);
			// one 32x32 cell on layer 0 (shift 5) follows.
			for (int dx = 0; dx < 32; dx += 1 << 4)
			{
				for (int dz = 0; dz < 32; dz += 1 << 4)
				{
					//每一块的结构放置
					PlaceStructure(x1, y1, z1, dx, dz, 4, 2, blocks);
				}
			}
			PlaceStructure(x1, y1, z1, 0, 0, 5, 0, blocks);
		}
		
		private void PlaceStructure(int x1, int y1, int z1, int dx, int dz, int shift, int layer, Block[,,] blocks)
		{
			int sizeX = 1 << shift;
			int sizeZ = 1 << shift;
			int cent_x = x1 + dx + (sizeX >> 1);
			int cent_z = z1 + dz + (sizeZ >> 1);
			// hi_x and hi_z are cell indices, and the right shift floors, so x -1 with shift 4
			// falls in cell -1, not 0. Adding layer * 131 makes the two layers hash the same cell
			// differently.
			int hi_x = (x1 + dx) >> shift;
			int hi_z = (z1 + dz) >> shift;
			hi_x += (layer) * (131);
			hi_z += (layer) * (131);
			SurfaceProperties rootInfo = this.mapGenerator.GetArea(cent_x, cent_z);
			byte randomRoot = this.prng.Hash2dByte(hi_x, hi_z);
			if (rootInfo.volcanoOrCloud > 0)
			{
				return;
			}
			Biome biome = rootInfo.biome;
			CompressedStructure structure = structureIndex.Pick(ref biome, layer, randomRoot);
			if(structure == null)
			{
				return;
			}
			int yoff = 0;
			// Rotation, the two jitters and the cave offset hash the cell with different XOR
			// constants, so each varies on its own.
			byte rotation = this.prng.Hash2dByte(hi_x ^ 137, hi_z ^ 137);
			bool mirror = false;
			bool invert = false;
			Vector3i pa = structure.Transform((sbyte)rotation, mirror, invert, structure.min);
			Vector3i pb = structure.Transform((sbyte)rotation, mirror, invert, structure.max);
			Vector3i p_min = Vector3i.MinAxis(pa, pb);
			Vector3i p_max = Vector3i.MaxAxis(pa, pb);
			// lowRoom and highRoom are the free space on each side of the rotated structure's
			// bounds around the cell centre.
			int lowRoomX = (sizeX >> 1) + p_min.X;
			int lowRoomZ = (sizeZ >> 1) + p_min.Z;
			int highRoomX = (sizeX >> 1) - p_max.X;
			int highRoomZ = (sizeZ >> 1) - p_max.Z;
			int jitterx = this.prng.Hash2dByte(hi_x ^ 67, hi_z ^ 67);
			int jitterz = this.prng.Hash2dByte(hi_x ^ 97, hi_z ^ 97);
			// Maps the byte 0 to 255 onto -lowRoom up to below highRoom, so the structure stays
			// inside its cell. For example, size 16 with bounds -3..3 gives low 5 and high 5, and
			// bytes 0, 128 and 255 give -5, 0 and 4.
			jitterx = (((highRoomX + lowRoomX) * jitterx) >> 8) - lowRoomX;
			jitterz = (((highRoomZ + lowRoomZ) * jitterz) >> 8) - lowRoomZ;
			int placeX = cent_x + jitterx;
			int placeZ = cent_z + jitterz;
			rootInfo = this.mapGenerator.GetArea(placeX, placeZ);
			int placeY = rootInfo.height;
			switch (biome)
			{
				case Biome.Cave:
					// The vertical room left between the surface and the depth after the
					// structure's height. For example, height 100, depth 40 and a structure 10
					// tall give 49; a byte of 128 then gives yoff 24, and the structure's top sits
					// 25 below the surface.
					int depth = rootInfo.height - rootInfo.depth - (structure.max.Y - structure.min.Y) - 1;
					if (depth < 0)
					{
						return;
					}
					yoff = (this.prng.Hash2dByte(hi_x ^ 71, hi_z ^ 71) * depth) >> 8;
					placeY = rootInfo.height - yoff - structure.max.Y - 1;
					break;
				case Biome.Ocean:
				case Biome.Seahole:
					// Structures for these biomes need the water surface at or above the ground,
					// and they are placed at the water height.
					if (rootInfo.waterHeight < rootInfo.height)
					{
						return;
					}
					placeY = rootInfo.waterHeight;
					break;
				case Biome.Crater:
				case Biome.Volcano:
					// The biome returned by Pick, read at the cell centre, must also be the biome
					// at the jittered spot.
					if (rootInfo.biome != biome)
					{
						return;
					}
					break;
				default:
					// In other biomes, the block just below the surface must be solid.
					Block block = this.groundGenerator.GenerateBlock(placeX, placeY - 1, placeZ, ref rootInfo);
					if (!block.IsSolid)
					{
						return;
					}
					break;
			}
			// Converts to chunk-local coordinates, adding yadj back because surface heights are in
			// layer terms.
			Vector3i shift_vector = new Vector3i(placeX - x1, placeY + this.yadj - y1, placeZ - z1);
			structure.Place(blocks, (sbyte)rotation, mirror, invert, shift_vector);
		}
	}
}
