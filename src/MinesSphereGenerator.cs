/*
 * Decides which block occupies each world coordinate of a bounded, deterministic terrain, given
 * the column's SurfaceProperties. GenerateBlock sorts a position into map edge, bedrock, open
 * space, surface, underground or water, then hands it to Biosphere, Litosphere or Hidrosphere.
 * Every choice comes from hashes of the coordinates via prng and from noise3d, so the same
 * position and seed always give the same block. The only shared state is these two objects, set
 * once in the constructor. The ores and plants use one pattern: a 16-bit hash is walked down a
 * fixed order of bands, so the order of the checks decides which value range maps to which block.
 */
using System;
using UnityEngine;
using Syravia.Terrain;
using Syravia.Terrain.generator;
using Syravia.Terrain.chunk;
using Syravia.MathLib;

/// <summary>
/// Both lookups are stateless per call, so blocks can be generated in any order.
/// </summary>
public class MinesSphereGenerator : IGroundGenerator
{    
	/// <summary>
	/// Each ore chance is the width of a band in the 16-bit hash range (0 to 65535) used by
	/// Litosphere; a larger value means a wider band.
	/// </summary>
	public const UInt16 GoldChance = 163;
	
	public const UInt16 IronChance = 196;
    
	public const UInt16 CoalChance = 262;
	
	public const UInt16 RubyChance = 65;
	
	public const UInt16 EmeraldChance = 65;
	
	public const UInt16 SaphireChance = 65;
	
	/// <summary>
	/// The Sur variants give the same three crystals a second, narrower band reserved for shallower
	/// depths.
	/// </summary>
	public const UInt16 RubyChanceSur = 19;
	
	public const UInt16 EmeraldChanceSur = 19;

	public const UInt16 SaphireChanceSur = 19;
	
	public const UInt16 UnobtainiumChance = 6;
	
	/// <summary>
	/// WebChance is compared with a separate 16-bit hash, applied only to blocks in the cave web
	/// shell.
	/// </summary>
	public const UInt16 WebChance = 327;
	
	public const UInt16 MarbleChance = 327;
	
	public const UInt16 GraniteChance = 196;
	
	/// <summary>
	/// SulphurChance is compared with the same kind of clustered hash as the ores, but only where
	/// volcanoOrCloud is positive.
	/// </summary>
	public const UInt16 SulphurChance = 458;
	
	/// <summary>
	/// Frequency scales for the cave noise; Y is twice X and Z, so cave features change twice as
	/// fast vertically and come out stretched horizontally.
	/// </summary>
	public const float CaveX = 5.5f/1000;
	public const float CaveY = 1.1f/100;
	public const float CaveZ = 5.5f/1000;
	/// <summary>
	/// Upper limit of the noise measure d for web placement in Litosphere, and the air threshold
	/// for the surface cave check in Biosphere outside NOEXITS mode.
	/// </summary>
	public const float CaveDensity = 1.5f/100;    

	private Noise3D noise3d;
	private Prng prng;

    /// <summary>
    /// Noise3D is built from the same prng, so one seed drives both the hashes and the cave noise.
    /// </summary>
    public MinesSphereGenerator( Prng prng )
    {
        this.prng = prng;
        noise3d = new Noise3D( prng );
    }
	
	private static float clamp( float v, float min, float max )
	{
		// If v is below min, min is returned before max is checked.
		return v<min?min:v>max?max:v;	
	}
	
	/// <summary>
	/// Picks an underground block (y below area.height) by precedence: sinkhole air, volcano lava,
	/// caves and webs, sulphur, volcanic rock, biome topsoil, ore bands, and finally plain Rock.
	/// </summary>
	private Block Litosphere( int x, int y, int z, ref SurfaceProperties area )
	{				
		// Arithmetic shifts floor toward negative infinity, so every 4x4x4 cell, negative
		// coordinates included, shares one base ore hash and ores form small clumps.
		int xpr = x>>2;
		int ypr = y>>2;
		int zpr = z>>2;
				
		// Carves sinkhole air below the surface; with sinkHole 20 the lower edge is height-30 and
		// the upper edge is height-(20*0.4)=height-8, so a larger sinkHole value moves the hole
		// closer to the surface.
		if( ( area.sinkHole<40 )&&( area.sinkHole>0 )&&( y>area.height-30 )&&( y<area.height-(40-area.sinkHole)*0.4f ) )
		{		
			return new Block( BlockTypes.Sunlit );
		}
		
		//volcano or cloudland
		if( ( area.volcanoOrCloud >= 98 )&&( y>area.height-50 ) )
		{		
			// Strong volcanoes fill the top 49 blocks with lava; the next check gives weaker ones
			// (above 91) only a lava crust at y = height-1.
			return new Block( BlockTypes.Lava );
		}
		if( ( area.volcanoOrCloud > 91 )&&( y>area.height-2 ) )
		{		
			return new Block( BlockTypes.Lava );
		}
		
		// Caves run only under ordinary land (height above 5, almost no volcano or cloud) or
		// deeper than 10 blocks below any surface.
		if( ( ( area.height > 5 )&&( area.volcanoOrCloud <= 0.1f ) ) || ( y < area.height-10 ) )
		{
			var p = noise3d.Noise3( x * CaveX, y * CaveY, z * CaveZ );
			
			// d is small near the noise's x/y zero set, which traces tunnels; a p.z above 0.7
			// lowers d by up to 0.06 (at p.z = 1), which widens the caves there.
			float d = p.x*p.x+p.y*p.y-Mathf.Clamp01( p.z-0.7f )*0.2f ;
			
			if( d < 0.02f )
			{
				// Only near-cave blocks get the fine noise, which adds 0 to 0.017 and roughens the
				// cave walls without creating new caves far away.
				d += Mathf.Clamp01( this.noise3d.Noise( x*0.1f, y*0.01f, z*0.1f ) * 0.017f );
			}			
			
			// The web shell (0.013, 0.015) lies inside the air range below 0.0165, so webs hang
			// inside caves, and only above y = -100.
			if( ( d < CaveDensity )&&( d > 0.013f )&&( y>-100 ) )
			{
				// Two independent byte hashes form a 16-bit value, so about 327 in 65536 shell
				// blocks become webs.
				int pr = ( this.prng.Hash3dByte( x, y, z )<<8 ) + this.prng.Hash3dByte( y+17, z+17, x+17 );
				if( ( pr >= 0 )&&( pr < WebChance ) )
				{
					return new Block( BlockTypes.SpiderWeb, MOBTypes.SpiderWeb );
				}
			}
			
			// Air is tested after webs, so a web wins over air in the shell.
			if( d < 0.0165f )
			{
				return new Block( BlockTypes.Sunlit );
			}
		}
		
		if( area.volcanoOrCloud > 0 )
		{
		    // The base uses a high and a low byte from the 4-block cell hash; the per-block term
		    // adds (hash-128)*0.3, about ±38, which blurs the cell edges.
		    int pn = (int)((( this.prng.HashToByte( xpr+10, ypr+10, zpr+10 )<<8 ) + this.prng.HashToByte( zpr, xpr, ypr )) + ( this.prng.Hash3dByte( y+17, z+17, x+17 )-128 )*0.3f);

			// A second per-block hash under 60 thins the deposit, so only part of each band cell
			// becomes sulphur.
			if( ( pn < SulphurChance )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<60 ) )
			{
				return new Block( BlockTypes.SulphureOre );
			}
		}
		
		// Above 75, volcanic ground is DevilRock; from above 40 to 75 it is Rock. In both cases
		// the biome layers and ores are skipped.
		if( area.volcanoOrCloud > 75 )
		{		
			return new Block( BlockTypes.DevilRock );
		}
		if( area.volcanoOrCloud > 40 )
		{		
			return new Block( BlockTypes.Rock );
		}

		// Topsoil depends on how far y lies below area.height; since y < height here, y > height-3
		// means the two blocks height-2 and height-1.
		switch( area.biome )
		{
			// surface is of a biome with sand
			case( Biome.Atol ):
			case( Biome.Hills ):
			case( Biome.River ):
			case( Biome.IndustrialZone ):
			case( Biome.Swamp ):
			case( Biome.Beach ):
			case( Biome.Coast ):
			if( y > area.height-3 )
			{
				return new Block( BlockTypes.Sand );
			}
			break;
			
			// surface is of a biome with sand
			case( Biome.Desert ):
			case( Biome.Forgotten ):
			// Desert and Forgotten get four sand blocks (height-4 to height-1) over four sandstone
			// blocks (height-8 to height-5).
			if ( ( y > area.height-5 ) )
			{
				return new Block( BlockTypes.Sand );
			}
			if ( ( y > area.height-9 ) )
			{
				return new Block( BlockTypes.SandStone );
			}
			break;
			
			// surface is a sandstone biome
			case( Biome.SandDunes ):
			if ( ( y > area.height-4 ) )
			{
				return new Block( BlockTypes.SandStone );
			}
			break;
			
			// ice biome
			case( Biome.ColdSwamp ):
			// ColdSwamp, and any biome not listed, gets no topsoil and goes straight to the ore
			// bands.
			break;
			
			// sod and dirt biomes
			case( Biome.Countryside ):
			case( Biome.FlattenedCountrySide ):
			case( Biome.Deciduous ):
			case( Biome.Plain ):
			case( Biome.Jungle ):
			case( Biome.LandHills ):
			case( Biome.Wood ):
			case( Biome.Taiga ):
			// Only the top underground block (height-1) is sod; the next one down becomes dirt
			// through the height-3 check.
			if ( y > area.height-2 )
			{
				return new Block( BlockTypes.Sod );
			}
			if ( ( y > area.height-2 ) )
			{
				return new Block( BlockTypes.Dirt );
			}
			if ( ( y > area.height-3 ) )
			{
				return new Block( BlockTypes.Dirt );
			}
			break;
			
			case( Biome.AlpineHills ):
			case( Biome.Mountains ):
			//snow biome
			if ( y > area.height-2 )
			{
				return new Block( BlockTypes.Snow );
			}
			if ( ( y > area.height-3 ) )
			{
				return new Block( BlockTypes.Dirt );
			}
			break;
		}

		// Same clustered 16-bit value as the sulphur hash, rebuilt here because the sulphur step
		// runs only for volcanic areas.
		int prn = (int)((( this.prng.HashToByte( xpr+10, ypr+10, zpr+10 )<<8 ) + this.prng.HashToByte( zpr, xpr, ypr )) + ( this.prng.Hash3dByte( y+17, z+17, x+17 )-128 )*0.3f);
		int mult = 2;
	
		// NOEXITS mode doubles every band width through mult and uses different gate hashes and
		// depth limits from the normal branch.
		if( TerrainLoader.GlobalPersistence.Mode == WorldMode.NOEXITS )
		{
			// Each step tests prn against the current band, then subtracts that band's width; if a
			// gate or a depth test fails, later subtractions make prn negative, so the block ends
			// as Rock and never becomes a later ore.
			if( ( prn >= 0 )&&( prn < UnobtainiumChance*mult )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<90 ) )
			{
				return new Block( BlockTypes.Unobtainium );
			}
            
			prn -= UnobtainiumChance*mult;
            if( ( prn >= 0 ) && ( prn < GoldChance*mult ) && ( this.prng.Hash3dByte( x + 10, z + 10, y + 10 ) < 90 ) )
            {
				return new Block( BlockTypes.Gold );
			}
		
			prn -= GoldChance*mult;
			if( ( prn >= 0 )&&( prn < IronChance*mult )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<90 ) )
			{
				return new Block( BlockTypes.Iron );
			}
		
			prn -= IronChance*mult;
			if( ( prn >= 0 )&&( prn < CoalChance*mult )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<90 ) )
			{
				return new Block( BlockTypes.CoalOre );
			}
		
			prn -= CoalChance*mult;
			// Deep crystals need y < -40 and shallow ones need y >= -60, so from -60 to -41 both
			// bands can yield crystals.
			if( ( prn >= 0 )&&( prn < RubyChance*mult )&&( y < -40 )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<60 ) )
			{
				return new Block( BlockTypes.RedCrystals );
			}
		
			prn -= RubyChance*mult;
			if( ( prn >= 0 )&&( prn < EmeraldChance*mult )&&( y < -40 )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<60 ) )
			{
				return new Block( BlockTypes.GreenFluorite );
			}
		
			prn -= EmeraldChance*mult;
			if( ( prn >= 0 )&&( prn < SaphireChance*mult )&&( y < -40 )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<60 ) )
			{
				return new Block( BlockTypes.BlueCrystals );
			}
			
			prn -= SaphireChance*mult;
			if( ( prn >= 0 )&&( prn < RubyChanceSur*mult )&&( y >= -60 )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<60 ) )
			{
				return new Block( BlockTypes.RedCrystals );
			}
		
			prn -= RubyChanceSur*mult;
			if( ( prn >= 0 )&&( prn < EmeraldChanceSur*mult )&&( y >= -60 )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<60 ) )
			{
				return new Block( BlockTypes.GreenFluorite );
			}
		
			prn -= EmeraldChanceSur*mult;
			if( ( prn >= 0 )&&( prn < SaphireChanceSur*mult )&&( y >= -60 )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<60 ) )
			{
				return new Block( BlockTypes.BlueCrystals );
			}
		
			prn -= SaphireChanceSur*mult;
			if( ( prn >= 0 )&&( prn < MarbleChance*mult )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<90 ) )
			{
				return new Block( BlockTypes.MarbleBlock );
			}
	
			prn -= MarbleChance*mult;
			if( ( prn >= 0 )&&( prn < GraniteChance*mult )&&( this.prng.Hash3dByte( x+10, z+10, y+10 )<90 ) )
			{
				return new Block( BlockTypes.Granite );
			}
		
			prn -= GraniteChance;			
		}
		else
		{			
			// Worked bands: prn 0 to 5 gives Unobtainium and 6 to 168 gives Gold; prn 200 becomes
			// 194 after the first step, fails Gold, becomes 31 and falls into Iron if its gate
			// hash is under 90.
			if( ( prn >= 0 )&&( prn < UnobtainiumChance )&&( this.prng.Hash3dByte( x+27, z+27, y+27 )<90 ) )
			{
				return new Block( BlockTypes.Unobtainium );
			}
			prn -= UnobtainiumChance;
			
			if( ( prn >= 0 )&&( prn < GoldChance )&&( this.prng.Hash3dByte( x+27, z+27, y+27 )<90 ) )
			{
				return new Block( BlockTypes.Gold );
			}
			prn -= GoldChance;
			
			if( ( prn >= 0 )&&( prn < IronChance )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<90 ) )
			{
				return new Block( BlockTypes.Iron );
			}
			prn -= IronChance;
			
			if( ( prn >= 0 )&&( prn < CoalChance )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<90 ) )
			{
				return new Block( BlockTypes.CoalOre );
			}
			prn -= CoalChance;
			
			// Here the deep and shallow crystal bands split cleanly at y = -50.
			if( ( prn >= 0 )&&( prn < RubyChance )&&( y < -50 )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<60 ) )
			{
				return new Block( BlockTypes.RedCrystals );
			}
			prn -= RubyChance;
			
			if( ( prn >= 0 )&&( prn < EmeraldChance )&&( y < -50 )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<60 ) )
			{
				return new Block( BlockTypes.GreenFluorite );
			}
			prn -= EmeraldChance;
			
			if( ( prn >= 0 )&&( prn < SaphireChance )&&( y < -50 )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<60 ) )
			{
				return new Block( BlockTypes.BlueCrystals );
			}
			prn -= SaphireChance;
			
			if( ( prn >= 0 )&&( prn < RubyChanceSur )&&( y >= -50 )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<60 ) )
			{
				return new Block( BlockTypes.RedCrystals );
			}
			prn -= RubyChanceSur;
			
			if( ( prn >= 0 )&&( prn < EmeraldChanceSur )&&( y >= -50 )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<60 ) )
			{
				return new Block( BlockTypes.GreenFluorite );
			}
			prn -= EmeraldChanceSur;
			
			if( ( prn >= 0 )&&( prn < SaphireChanceSur )&&( y >= -50 )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<60 ) )
			{
				return new Block( BlockTypes.BlueCrystals );
			}
			prn -= SaphireChanceSur;
			
			if( ( prn >= 0 )&&( prn < MarbleChance )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<90 ) )
			{
				return new Block( BlockTypes.MarbleBlock );
			}
			prn -= MarbleChance;
			
			if( ( prn >= 0 )&&( prn < GraniteChance )&&( this.prng.Hash3dByte( x+31, z+31, y+31 )<90 ) )
			{
				return new Block( BlockTypes.Granite );
			}
			prn -= GraniteChance;
			
		}
		
		// Reached when no earlier rule matched or a band's gate or depth test failed.
		return new Block( BlockTypes.Rock );
	}
	
	/// <summary>
	/// Fills water columns, turning them to ice at the top when the area temperature is below zero.
	/// </summary>
	private Block Hidrosphere( int x, int y, int z, ref SurfaceProperties area )
	{		
		int pr = ( this.prng.HashToByte( x+10, z+10 )<<8 ) + this.prng.HashToByte( z, x );				
		// Ice appears only in the top layer (y >= waterHeight-1) and only above y = 0.
		if( ( area.temperature < 0 )&&( y>=area.waterHeight-1 )&&( y>0 ) )
		{
			return new Block( BlockTypes.Ice );
		}
		
		return new Block( BlockTypes.Water );
	}
	
	/// <summary>
	/// Tests whether column (x, z) lies in a clump region whose layout depends on dis.
	/// </summary>
	private bool inCluster( int x, int z, int dis, int probability )
	{
		// Different dis values (12, 31, 53) shift the grid so that plant types do not share
		// clumps; callers with the same dis share the same map.
		x += dis;
		z += dis;
		
		// Three hashes of 16-block cells, each offset differently, are summed, so cell edges fall
		// at different places and clump borders are less square.
		int i = this.prng.HashToByte( (x+7)>>4, (z+7)>>4 );
		i += this.prng.HashToByte( (x+3)>>4, (z+3)>>4 );
		i += this.prng.HashToByte( (x+11)>>4, (z)>>4 );
		
		// With byte hashes the sum runs from 0 to 765, so probability 153 marks only columns whose
		// three cell hashes are all low.
		return i<probability;
	}
	
	/// <summary>
	/// Depths and heights are in blocks. HellDepth also bounds the water in GenerateBlock.
	/// </summary>
	private const int HellDepth = -300, MoriaDepth = -150, ForgottenSkyHeight = 150, ForgottenSkyThickness = 3;
	/// <summary>
	/// Declared in this class but not read in the code here.
	/// </summary>
	private const float HEIGHTDENSITYADJUST = -0.05f;
	
	/// <summary>
	/// The large 19660 values open wide bands that are further narrowed by inCluster, giving dense
	/// patches with bare gaps between them.
	/// </summary>
	private const int IceBricksClusterProb = 153, IceBricksProb = 19660;
    private const int YellowFlowerProb   = 32;
	private const int BlueFlowerProb   = 196;
	private const int RedFlowerProb    = 196;
	private const int RoseFlowerProb   = 65;
	private const int RoseBushProb     = 65;
	private const int LiliaProb        = 65;
	private const int Grass3DProb		= 19660;
	private const int DesertBushesProb		= 19660;
	private const int JungleGrassProb		= 19660;
	private const int ForgottenBushProb		= 196;
	private const int JungleBushGreenProb		= 19660;
	private const int JungleFlowerProb		= 131;
	private const int AcaciaPlantProb		= 52;
	private const int ApplePlantProb		= 52;
	private const int BaobabPlantProb		= 52;
	private const int BirchPlantProb		= 52;
	private const int CactusPlantProb		= 52;
	private const int CoconutPlantProb		= 52;
	private const int EvergreenPlantProb	= 52;
	private const int JunglePlantProb		= 52;
	private const int OakPlantProb			= 52;
	private const int PinePlantProb			= 52;
	private const int PoplarPlantrProb		= 52;
	private const int JungleBushPlantProb	= 52;

	/// <summary>
	/// Cluster thresholds passed to inCluster against its sum of three hashes.
	/// </summary>
	private const int Gras3DClusterProb     = 153;
	private const int JungleGrassClusterProb     = 153;
	private const int JungleBushClusterProb     = 153;
	private const int DesertBushClusterProb     = 153;

	/// <summary>
	/// Chooses the surface block at y = area.height over dry land: vegetation by biome, or air,
	/// then cave carving beneath.
	/// </summary>
	private Block Biosphere( int x, int y, int z, ref SurfaceProperties area )
	{
		// The hash uses only x and z, so a column's plant choice does not depend on its height.
		int pr = ( this.prng.HashToByte( x+10, z+10 )<<8 ) + this.prng.HashToByte( z, x );
		
		// Stays Sunlit (air) when no band matches or an inCluster check fails.
		Block res = new Block( BlockTypes.Sunlit );
		
		switch( area.biome )
		{
            case( Biome.Countryside ):
				// The bands are disjoint, so at most one assignment fires: pr 19700 fails Grass3D,
				// becomes 40, fails YellowFlower (under 32 only), becomes 8 and yields BlueFlower.
				if( ( pr >=0 )&&( pr<Grass3DProb ) && this.inCluster( x, z, 31, Gras3DClusterProb ) )
				{
					res = new Block( BlockTypes.Grass3D );
				}
				pr -= Grass3DProb;
				if( ( pr >=0 )&&( pr<YellowFlowerProb ) )
				{
					res = new Block( BlockTypes.YellowFlower, MOBTypes.Butterfly );
				}
				pr -= YellowFlowerProb;
				if( ( pr >=0 )&&( pr<BlueFlowerProb ) )
				{
					res = new Block( BlockTypes.BlueFlower );
				}
				pr -= BlueFlowerProb;
				if( ( pr >=0 )&&( pr<RedFlowerProb ) )
				{
					res = new Block( BlockTypes.RedFlower );
				}
				pr -= RedFlowerProb;
				if( ( pr >=0 )&&( pr<RoseFlowerProb ) )
				{
					res = new Block( BlockTypes.RoseFlower );
				}
				pr -= RoseFlowerProb;
				if( ( pr >=0 )&&( pr<RoseBushProb ) )
				{
					res = new Block( BlockTypes.RoseBush );
				}
				pr -= RoseBushProb;
				if( ( pr >=0 )&&( pr<LiliaProb ) )
				{
					res = new Block( BlockTypes.LiliaFlower );
				}
				pr -= LiliaProb;
			break;
			
			case( Biome.FlattenedCountrySide ):
				if( ( pr >=0 )&&( pr<Grass3DProb ) && this.inCluster( x, z, 31, Gras3DClusterProb ) )
				{
					res = new Block( BlockTypes.Grass3D );
				}
				pr -= Grass3DProb;
				if( ( pr >=0 )&&( pr<YellowFlowerProb ) )
				{
					res = new Block( BlockTypes.YellowFlower, MOBTypes.Butterfly );
				}
				pr -= YellowFlowerProb;
				if( ( pr >=0 )&&( pr<BlueFlowerProb ) )
				{
					res = new Block( BlockTypes.BlueFlower );
				}
				pr -= BlueFlowerProb;
				if( ( pr >=0 )&&( pr<RedFlowerProb ) )
				{
					res = new Block( BlockTypes.RedFlower );
				}
				pr -= RedFlowerProb;
				if( ( pr >=0 )&&( pr<RoseFlowerProb ) )
				{
					res = new Block( BlockTypes.RoseFlower );
				}
				pr -= RoseFlowerProb;
				if( ( pr >=0 )&&( pr<RoseBushProb ) )
				{
					res = new Block( BlockTypes.RoseBush );
				}
				pr -= RoseBushProb;
				if( ( pr >=0 )&&( pr<LiliaProb ) )
				{
					res = new Block( BlockTypes.LiliaFlower );
				}
				pr -= LiliaProb;
			break;
			
			case( Biome.Jungle ):
				if( ( pr >=0 )&&( pr<JungleGrassProb ) && this.inCluster( x, z, 53, JungleGrassClusterProb ) )
				{
					res = new Block( BlockTypes.JungleGrass );
				}
				pr -= JungleGrassProb;
				if( ( pr >=0 )&&( pr<Grass3DProb ) && this.inCluster( x, z, 31, Gras3DClusterProb ) )
				{
					res = new Block( BlockTypes.Grass3D );
				}
				pr -= Grass3DProb;
			
				// Tree blocks such as JungleTreePlant are single blocks here; nothing in this
				// class grows them.
				if( ( pr >=0 )&&( pr<JunglePlantProb ) )
				{
					res = new Block( BlockTypes.JungleTreePlant );
				}
				pr -= JunglePlantProb;
				if( ( pr >=0 )&&( pr<JungleBushPlantProb ) )
				{
					res = new Block( BlockTypes.JungleBushPlant );
				}
				pr -= JungleBushPlantProb;
				
				// JungleBushGreen uses dis 12, a clump map of its own, while Grass3D and
				// DesertBush both use 31.
				if( ( pr >=0 )&&( pr<JungleBushGreenProb ) && this.inCluster( x, z, 12, JungleBushClusterProb ) )
				{
					res = new Block( BlockTypes.JungleBushGreen );
				}
				pr -= JungleBushGreenProb;
				if( ( pr >=0 )&&( pr<JungleFlowerProb ) )
				{
					res = new Block( BlockTypes.JungleFlower );
				}
				pr -= JungleFlowerProb;
				if( ( pr >=0 )&&( pr<LiliaProb ) )
				{
					res = new Block( BlockTypes.LiliaFlower );
				}
				pr -= LiliaProb;
				
			break;
			
			case( Biome.Deciduous ):
				if( ( pr >=0 )&&( pr<Grass3DProb ) && this.inCluster( x, z, 31, Gras3DClusterProb ) )
				{
					res = new Block( BlockTypes.Grass3D );
				}
				pr -= Grass3DProb;
			
				if( ( pr >=0 )&&( pr<OakPlantProb ) )
				{
					res = new Block( BlockTypes.OakTreePlant );
				}
				pr -= OakPlantProb;
				if( ( pr >=0 )&&( pr<YellowFlowerProb ) )
				{
					res = new Block( BlockTypes.YellowFlower, MOBTypes.Butterfly );
				}
				pr -= YellowFlowerProb;
				if( ( pr >=0 )&&( pr<BlueFlowerProb ) )
				{
					res = new Block( BlockTypes.BlueFlower );
				}
				pr -= BlueFlowerProb;
				if( ( pr >=0 )&&( pr<RedFlowerProb ) )
				{
					res = new Block( BlockTypes.RedFlower );
				}
				pr -= RedFlowerProb;
				if( ( pr >=0 )&&( pr<RoseFlowerProb ) )
				{
					res = new Block( BlockTypes.RoseFlower );
				}
				pr -= RoseFlowerProb;
				if( ( pr >=0 )&&( pr<RoseBushProb ) )
				{
					res = new Block( BlockTypes.RoseBush );
				}
				pr -= RoseBushProb;
				if( ( pr >=0 )&&( pr<LiliaProb ) )
				{
					res = new Block( BlockTypes.LiliaFlower );
				}
				pr -= LiliaProb;
			break;
			
			case( Biome.Plain ):			
				if( ( pr >=0 )&&( pr<Grass3DProb ) && this.inCluster( x, z, 31, Gras3DClusterProb ) )
				{
					res = new Block( BlockTypes.Grass3D );
				}
				pr -= Grass3DProb;
				if( ( pr >=0 )&&( pr<YellowFlowerProb ) )
				{
					res = new Block( BlockTypes.YellowFlower, MOBTypes.Butterfly );
				}
				pr -= YellowFlowerProb;
				if( ( pr >=0 )&&( pr<BlueFlowerProb ) )
				{
					res = new Block( BlockTypes.BlueFlower );
				}
				pr -= BlueFlowerProb;
				if( ( pr >=0 )&&( pr<RedFlowerProb ) )
				{
					res = new Block( BlockTypes.RedFlower );
				}
				pr -= RedFlowerProb;
				if( ( pr >=0 )&&( pr<ApplePlantProb ) )
				{
					res = new Block( BlockTypes.AppleTreePlant );
				}
				pr -= ApplePlantProb;
				if( ( pr >=0 )&&( pr<BirchPlantProb ) )
				{
					res = new Block( BlockTypes.BirchPlant );
				}
				pr -= BirchPlantProb;
				if( ( pr >=0 )&&( pr<PoplarPlantrProb ) )
				{
					res = new Block( BlockTypes.PoplarPlant );
				}
				pr -= PoplarPlantrProb;
				if( ( pr >=0 )&&( pr<RoseFlowerProb ) )
				{
					res = new Block( BlockTypes.RoseFlower );
				}
				pr -= RoseFlowerProb;
				if( ( pr >=0 )&&( pr<RoseBushProb ) )
				{
					res = new Block( BlockTypes.RoseBush );
				}
				pr -= RoseBushProb;
				if( ( pr >=0 )&&( pr<LiliaProb ) )
				{
					res = new Block( BlockTypes.LiliaFlower );
				}
				pr -= LiliaProb;
			break;
			
			case( Biome.SandDunes ):			
				if( ( pr >=0 )&&( pr<DesertBushesProb ) && this.inCluster( x, z, 31, DesertBushClusterProb ) )
				{
					res = new Block( BlockTypes.DesertBush );
				}
				pr -= DesertBushesProb;
				if( ( pr >=0 )&&( pr<ForgottenBushProb ) )
				{
					res = new Block( BlockTypes.ForgottenBushes );
				}
				pr -= ForgottenBushProb;
				if( ( pr >=0 )&&( pr<AcaciaPlantProb ) )
				{
					res = new Block( BlockTypes.AcaciaPlant );
				}
				pr -= AcaciaPlantProb;					
			break;
			
			case( Biome.Desert ):			
				if( ( pr >=0 )&&( pr<DesertBushesProb ) && this.inCluster( x, z, 31, DesertBushClusterProb ) )
				{
					res = new Block( BlockTypes.DesertBush );
				}
				pr -= DesertBushesProb;
				if( ( pr >=0 )&&( pr<BaobabPlantProb ) )
				{
					res = new Block( BlockTypes.BaobabPlant );
				}
				pr -= BaobabPlantProb;
				if( ( pr >=0 )&&( pr<CactusPlantProb ) )
				{
					res = new Block( BlockTypes.CactusPlant );
				}
				pr -= CactusPlantProb;
			break;
			
			case( Biome.Atol ):			
				if( ( pr >=0 )&&( pr<CoconutPlantProb ) )
				{
					res = new Block( BlockTypes.PalmPlant );
				}
				pr -= CoconutPlantProb;
				
			break;
			
			case( Biome.AlpineHills ):		
				if( ( pr >=0 )&&( pr<PoplarPlantrProb ) )
				{
					res = new Block( BlockTypes.PoplarPlant );
				}
				pr -= PoplarPlantrProb;
				
				if( ( pr >=0 )&&( pr<PinePlantProb ) )
				{
					res = new Block( BlockTypes.Pine );
				}
				pr -= PinePlantProb;
			break;
						
			default:
				res = new Block( BlockTypes.Sunlit );
			break;
		}
		
		// Any chosen block, air included, is then checked against the cave just below it.
		if( res.id != BlockTypes.None.id )
		{
			// Same eligibility test as the cave code in Litosphere, so the surface opens only
			// where caves can exist underneath.
			if( ( ( area.height > 5 )&&( area.volcanoOrCloud <= 0.1f ) ) || ( y < area.height-10 ) )
			{
				// Noise is sampled at y-1, so the surface block turns to air where the block below
				// it is cave, which opens cave mouths to the sky.
				var p = noise3d.Noise3( x * CaveX, (y-1) * CaveY, z * CaveZ );
				float d = p.x*p.x+p.y*p.y-Mathf.Clamp01( p.z-0.7f )*0.2f;

				if( TerrainLoader.GlobalPersistence.Mode == WorldMode.NOEXITS )
				{
					// NOEXITS uses a wider threshold (0.018 against 0.015) and so opens more cave
					// mouths; unlike Litosphere, this test adds no fine wall noise.
					if( d < 0.018000001f )
					{
						return new Block( BlockTypes.Sunlit );
					}
				}
				else
				{
					if( d < CaveDensity )
					{
						return new Block( BlockTypes.Sunlit );
					}
				}
			}
		}
		return res;
	}
	/// <summary>
	/// Entry point of IGroundGenerator; the checks run in a fixed order, and each early return
	/// takes priority over everything below it.
	/// </summary>
	public Block GenerateBlock( int x, int y, int z, ref SurfaceProperties area )
	{		
		// Columns beyond ±500 on x or z become Glass at every height, walling in the world.
		if( ( x > 500 )||( x < -500 )||( z > 500 )||( z < -500 ) )
		{
			return new Block( BlockTypes.Glass );
		}

        // Everything at y <= -190 is UndiggableRock, whatever the column properties are.
        if ( y <= -190 )
        {
            return new Block( BlockTypes.UndiggableRock );
        }		

		// Open space below area.depth returns air before any surface or ground rule is applied.
		if( y < area.depth )
		{
			return new Block( BlockTypes.Sunlit );
		}
		
		// The surface block gets vegetation only when land stands above the water; otherwise it
		// drops into the water or air checks below.
		if( y == area.height )
		{
			if( area.height > area.waterHeight )
			{
				return this.Biosphere( x, y, z, ref area );
			}
		}
		
		// Anything under the surface is ground; between the surface and waterHeight is water; all
		// else is air.
		if( y < area.height )
		{
			return this.Litosphere( x, y, z, ref area );
		}
		else if( y < area.waterHeight )
		{
			// The bounds are on the depth y: water stands above HellDepth, ice in the band below it.
			if( y > HellDepth )
			{
				return this.Hidrosphere( x, y, z, ref area );
			}
			else if( ( y <= HellDepth )&&( y > -305 ) )
			{
				return new Block( BlockTypes.Ice );
			}
		}
		return new Block( BlockTypes.Sunlit );
	}
}
