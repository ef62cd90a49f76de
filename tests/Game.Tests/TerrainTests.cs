/*
 * Tests terrain generation: the mines generator for the seed "mines", the FakeWorld block source,
 * and the tutorial village's structures. Mines sets a fresh in-memory world in SINGLE mode as the
 * global persistence before making a generator over a structure index; At turns world coordinates
 * into a chunk's array indices and Count tallies blocks of given types. Tests generate 32-block
 * cubic chunks at chosen world origins and check determinism, light run lengths, the wall and
 * floor, surface water and air, caves, ores and where structures change blocks.
 */
using System.Collections.Generic;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using Syravia.Terrain.generator;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TerrainTests : GameTest
    {
        const string Seed = "mines";

        static MinesGenerator Mines(IStructureIndex index)
        {
            // Each generator gets a new memory world for the seed in SINGLE mode.
            TerrainLoader.GlobalPersistence = new MemoryWorldPersistence(Seed);
            TerrainLoader.GlobalPersistence.Mode = WorldMode.SINGLE;
            return new MinesGenerator(Seed, index);
        }

        static MinesGenerator Mines()
        {
            // An index built over an empty dictionary, for a world with no structures.
            return Mines(new StructInXinShouCun(new Dictionary<int, List<CompressedStructure>>()));
        }

        static Block At(Chunk c, int x, int y, int z)
        {
            // World coordinates less the chunk's origin; for origin 480, x 501 is index 21. Points
            // outside the chunk throw.
            return c.blocks[x - c.Origin.X, y - c.Origin.Y, z - c.Origin.Z];
        }

        static int Count(Chunk c, params BlockType[] types)
        {
            int n = 0;
            // Visits every block of the chunk's three-dimensional array.
            foreach (Block b in c.blocks)
                if (System.Array.IndexOf(types, b.type) >= 0) n++;
            return n;
        }

        [Fact]
        public void MinesWorldIsTheSameForTheSameSeed()
        {
            // Two separate generators for the same seed and chunk must agree in three x slices.
            Chunk a = Mines().generate(-384, -32, 32, new ChunkPersistence());
            Chunk b = Mines().generate(-384, -32, 32, new ChunkPersistence());
            foreach (int x in new int[] { 0, 7, 31 })
                for (int y = 0; y < 32; y++)
                    for (int z = 0; z < 32; z++)
                        Assert.Equal(a.blocks[x, y, z].id, b.blocks[x, y, z].id);

            // Every row of the light code covers the 32 blocks of its row.
            for (int row = 0; row < 32 * 32; row++)
            {
                int sum = 0;
                // Each of the 32 × 32 rows has its count of runs, and their lengths add up to the
                // row's 32 blocks.
                for (int n = 0; n < a.lightRunLengthX.counts[row]; n++) sum += a.lightRunLengthX.runs[row][n];
                Assert.Equal(32, sum);
            }
        }

        [Fact]
        public void MinesWorldHasWallFloorSurfaceCavesAndOres()
        {
            MinesGenerator g = Mines();
            Chunk edge = g.generate(480, 0, 480, new ChunkPersistence());
            // The chunk spans 480 to 511; the glass wall stands at x or z of 501, not at (500, 5,
            // 500).
            Assert.Equal(BlockTypes.Glass, At(edge, 501, 5, 490).type);
            Assert.Equal(BlockTypes.Glass, At(edge, 490, 5, 501).type);
            Assert.NotEqual(BlockTypes.Glass, At(edge, 500, 5, 500).type);
            // The chunk at x -544 to -513 is glass throughout: 32 × 32 × 32 blocks.
            Assert.Equal(32 * 32 * 32, Count(g.generate(-544, 0, 0, new ChunkPersistence()), BlockTypes.Glass));

            Chunk floor = g.generate(0, -192, 0, new ChunkPersistence());
            // In the chunk from y -192, y -190 is still undiggable rock and y -189 is not.
            Assert.Equal(BlockTypes.UndiggableRock, At(floor, 3, -190, 3).type);
            Assert.NotEqual(BlockTypes.UndiggableRock, At(floor, 3, -189, 3).type);

            // Above the surface: air, or water up to the water line (the west is under water).
            int water = 0;
            foreach (int x1 in new int[] { -384, 384 })
            {
                Chunk c = g.generate(x1, -32, 32, new ChunkPersistence());
                for (int x = x1; x < x1 + 32; x++)
                    for (int z = 32; z < 64; z++)
                    {
                        int yadj;
                        // Gives the column's surface height and water line; the yadj output is not
                        // used.
                        SurfaceProperties area = g.GetEnvironment(x, 0, z, out yadj);
                        // From one above the surface up to y -1, clamped to the chunk's bottom of
                        // -32.
                        for (int y = System.Math.Max(-32, area.height + 1); y < 0; y++)
                        {
                            Block b = At(c, x, y, z);
                            if (y < area.waterHeight)
                            {
                                Assert.True(b.type == BlockTypes.Water || b.type == BlockTypes.Ice);
                                water++;
                            }
                            else
                            {
                                Assert.Equal(BlockTypes.Sunlit, b.type);
                                // Open air above the water line has sunlight level 15.
                                Assert.Equal(15, b.light.S);
                            }
                        }
                    }
            }
            Assert.True(water > 0);

            // Under it: caves (air deep in the ground) and ores.
            int caves = 0, ores = 0;
            // Four chunks at x 384, from y -160 up to -64.
            for (int y1 = -160; y1 < -32; y1 += 32)
            {
                Chunk c = g.generate(384, y1, 32, new ChunkPersistence());
                caves += Count(c, BlockTypes.Sunlit);
                ores += Count(c, BlockTypes.CoalOre, BlockTypes.Iron, BlockTypes.Gold, BlockTypes.RedCrystals, BlockTypes.GreenFluorite, BlockTypes.BlueCrystals);
            }
            Assert.True(caves > 100);
            Assert.True(ores > 10);
        }

        [Fact]
        public void FakeWorldIsRockBelowZero()
        {
            FakeWorld world = new FakeWorld();
            Assert.Equal(BlockTypes.Rock, world[4, -1, 4].type);
            Assert.True(world[new Syravia.MathLib.Vector3i(0, -20, 9)].IsSolid);
            Assert.Equal(BlockTypes.None, world[4, 0, 4].type);
        }

        [Fact]
        public void TutorialStructuresLoadAndArePicked()
        {
            // A bare object stands in for the wizard prefab under that name.
            Engine.RegisterPrefab("NPCPrefabs/FantasyWizard", delegate { return new GameObject("FantasyWizard"); });
            TerrainLoader.GlobalPersistence = new MemoryWorldPersistence("village");
            TerrainLoader.GlobalPersistence.Mode = WorldMode.Tutorial;
            XinShouCun village = Build(delegate
            {
                XinShouCun x = new GameObject("XinShouCun").AddComponent<XinShouCun>();
                x.fangwu = Start.PlayScene.Structures("house", "hut");
                x.appleTrees = Start.PlayScene.Structures("appletrees");
                x.village = Start.PlayScene.Structures("village");
                return x;
            });
            StructInXinShouCun index = village.GetStructs();
            Biome biome = Biome.Plain;
            // With first argument 0, a second argument of 2 gives a house 4 × 3 × 4 and 3 gives a
            // different structure; first argument 2 gives an 8 × 0 × 8 one, 1 gives one, and 3
            // gives none.
            CompressedStructure house = index.Pick(ref biome, 0, 2);
            Assert.Equal(new Syravia.MathLib.Vector3i(4, 3, 4), house.max);
            Assert.NotSame(house, index.Pick(ref biome, 0, 3));
            Assert.Equal(new Syravia.MathLib.Vector3i(8, 0, 8), index.Pick(ref biome, 2, 200).max);
            Assert.NotNull(index.Pick(ref biome, 1, 0));
            Assert.Null(index.Pick(ref biome, 3, 0));

            Engine.Frame();
            Engine.Frame();
            // After two frames the cave spawn point stands at (38, -5, 41).
            Assert.Equal(new Vector3(38f, -5f, 41f), GameObject.Find("XinShouCunCaveSpawn").transform.position);

            // Built into the mines world, they change only blocks the structures hold.
            Chunk plain = Mines().generate(384, 0, 32, new ChunkPersistence());
            // The same chunk with an empty index and with the village's index; any differing block
            // must be one of the structures' types, and more than 20 must differ.
            Chunk built = Mines(index).generate(384, 0, 32, new ChunkPersistence());
            List<BlockType> parts = new List<BlockType> { BlockTypes.MarbleBlock, BlockTypes.Glass, BlockTypes.Granite,
                BlockTypes.Sunlit, BlockTypes.SandStone, BlockTypes.Water, BlockTypes.Rock, BlockTypes.AppleTreePlant };
            int changed = 0;
            for (int x = 0; x < 32; x++)
                for (int y = 0; y < 32; y++)
                    for (int z = 0; z < 32; z++)
                        if (plain.blocks[x, y, z].id != built.blocks[x, y, z].id)
                        {
                            Assert.Contains(built.blocks[x, y, z].type, parts);
                            changed++;
                        }
            Assert.True(changed > 20);
        }
    }
}
