/*
 * Computes the terrain for one world column at integer (x, z) and returns its height, water level,
 * sinkhole and cloud amounts, a biome and a temperature value. GetArea samples several fields of
 * the shared 2D noise at different scales and offsets. It blends three weights to choose a base
 * biome and adds relief from flatTerrain, mountainTerrain or desertTerrain. It then applies, in
 * order, canyons, a 3D noise perturbation, volcanic raises, floating islands, sinkholes,
 * depth-based biome overrides and fixed biome bands along x. Both noise sources are built from the
 * Prng given to the constructor.
 */
using UnityEngine;
using Syravia.Terrain;
using Syravia.MathLib;
using Syravia.Terrain.generator;

public class MinesSphereMapGenerator : IMapGenerator
{
    /// <summary>
    /// 2D noise read by every helper and by GetArea; the varying offsets (10, 30, 50, 500) keep the
    /// fields sampled from it apart.
    /// </summary>
    private Noise2D noise;
    /// <summary>
    /// 3D noise, used only for the height perturbation step in GetArea.
    /// </summary>
    private Noise3D noise3d;

    public MinesSphereMapGenerator(Prng prng)
    {
        noise = new Noise2D(prng);
        noise3d = new Noise3D(prng);
    }

    /// <summary>
    /// The absolute value makes this relief never negative; for example, v = -0.5 gives a height of
    /// 2.
    /// </summary>
    private float flatTerrain(double x, double z)
    {
        float height;
        float v = noise.Noise(x * 0.007, z * 0.007);
        height = System.Math.Abs(v) * 4;

        return height;
    }

    /// <summary>
    /// Three octaves at rising frequency (0.002, 0.0035, 0.007) and falling amplitude (50, 24, 13).
    /// Each uses 0.5 - |v|, so ridges form where the noise crosses zero. If all three samples are
    /// 0, the height is 0.5 * 87 = 43.5.
    /// </summary>
    private float mountainTerrain(double x, double z)
    {
        float height;
        float v = noise.Noise(x * 0.002 + 10, z * 0.002 + 10);
        height = (0.5f - System.Math.Abs(v)) * 50;
        v = noise.Noise(x * 0.0035 + 30, z * 0.0035 + 30);
        height += (0.5f - System.Math.Abs(v)) * 24;
        v = noise.Noise(x * 0.007 + 50, z * 0.007 + 50);
        height += (0.5f - System.Math.Abs(v)) * 13;

        return height;
    }

    private float desertTerrain(double x, double z, float baseheight)
    {
        // A low-frequency vector field warps the sample point of the next lookup. The x scale
        // (0.0005) is much smaller than the z scale (0.007), so features stretch along x.
        Vector2 del = noise.Noise2(x * 0.001f + 10, z * 0.001f + 10);

        Noise2D.Value dv = noise.DNoise(x * 0.0005f + del.x * 0.3f, z * 0.007f + del.y * 0.3f);

        // Combines the value with the x slope, so ridge faces lean one way. With value 0, dx 0 and
        // baseheight at or below 0, this gives 3.6 + 0.4 + 5 = 9.
        float res = (dv.value + 0.6f) * 6f +
                    (dv.dx + 0.2f) * 2f + 5f;

        res += Mathf.Max(baseheight * 10, 0);

        // Floors the result at 1, so this terrain never goes below that height.
        if (res < 1)
            res = 1;

        return res;
    }

    /// <summary>
    /// Maps v from [-1, 1] onto [min, max] as v * half range + centre. For min -15 and max 45, v =
    /// -1 gives -15, v = 0 gives 15 and v = 1 gives 45. Values outside [-1, 1] extrapolate.
    /// </summary>
    private static float nLerp(float v, float min, float max)
    {
        float d = (max - min) * 0.5f;
        float c = (max + min) * 0.5f;
        return v * d + c;
    }

    public SurfaceProperties GetArea(int x, int z)
    {
        // Stays OCEAN if no weight below is strictly largest, for example on a tie.
        Biome b = Biome.OCEAN;

        float roughness = noise.Noise(x * 0.00027, z * 0.00027);

        // Every branch assigns roughness from x alone. For x below -300 it ramps from 0 down to
        // -100 at x = -500 (x = -400 gives -50). Otherwise it ramps from 0 at x = -300 up to 20 at
        // x = 500 and beyond (x = 100 gives 10).
        if (x < -300)
        {
            roughness = Mathf.InverseLerp(-300, -500, x) * -100;
        }
        else if (x < -500)
        {
            roughness = -100;
        }
		else
		{
			roughness = Mathf.InverseLerp(-300,  500, x) * 20;
		}

        double fx = x;
        double fz = z;

        float climes = noise.Noise(fx * 0.0045, fz * 0.0045);

        // Continent is mapped into roughly [-15, 45]. It is reduced by height later and returned
        // as the temperature.
        float continent = nLerp(noise.Noise(fx * 0.0017 + 10, fz * 0.0017 + 10), -15, 45);
        float vx = noise.Noise(fx * 0.0009 + 50, fz * 0.0009 + 50);
        float vyx = noise.Noise(fx * 0.0030 + 500, fz * 0.0030 + 500);
        float height = roughness * 1;

        // Each InverseLerp is clamped to [0, 1], so the product is too. It is nonzero only when
        // continent > -10, -0.10 < roughness < 0.25 and vx < 0.22.
        float oceanWeight = Mathf.InverseLerp(-10, -7, continent) *
                            Mathf.InverseLerp(-0.10f, 0.05f, roughness) *
                            Mathf.InverseLerp(0.22f, 0.12f, vx) *
                            Mathf.InverseLerp(0.25f, 0.2f, roughness);
        // Mountain takes at most the share ocean leaves, so the three weights are each at least 0
        // and sum to 1.
        float mountainWeight = Mathf.InverseLerp(0, 0.2f, climes) * (1 - oceanWeight);
        float flatWeight = 1 - oceanWeight - mountainWeight;

        // Within a branch, later checks override earlier ones; for example, WOODFOREST replaces
        // STEPPE when both conditions hold.
        if (flatWeight > mountainWeight && flatWeight > oceanWeight)
        {
            b = Biome.OCEAN;
            if (continent > -5 && continent < 35 && height < 30 && vx > 0.1f)
            {
                b = Biome.STEPPE;
            }
            if (height<30 && height>2 && vyx < -0.35f && continent > 8)
            {
                b = Biome.WOODFOREST;
            }
        }

        if (mountainWeight > flatWeight && mountainWeight > oceanWeight)
        {
            b = Biome.FLAT;
            if (height < 20)
            {
                b = Biome.OCEAN;
            }
            if (continent > 5 && height > 50)
            {
                b = Biome.MOUNTAINTOP;
            }
            else if (continent > -10 && height > 10 && height < 60 && vx>-0.2f)
            {
                b = Biome.PLAIN;
            }
            else if (continent > -5 && continent < 35 && height < 30 && vx > 0.1f)
            {
                b = Biome.STEPPE;
            }
            if (height>50 && vyx < -0.4f && continent > 10)
            {
                b = Biome.MOUNTAINFOREST;
            }
        }

        if (oceanWeight > mountainWeight && oceanWeight > flatWeight)
        {
            b = Biome.DUNE;
            if (height > 2 && vyx < -0.45f && continent > 10)
            {
                b = Biome.DUNEFOREST;
            }
        }

        //flat
        float flatY = 0;

        // Water level: Lerp maps vx from [-1, 1] to between -30 and -80. With roughness at most
        // 20, the sum stays at or below -10, so this comes to 0 here. Canyons and sinkholes move
        // it later.
        float ocess = (int)(Mathf.Max(0, roughness * 1 + Mathf.Lerp(-30, -80, vx * 0.5f + 0.5f)));

        if (flatWeight > 0)
        {
            // Only one relief type is added: flat is used whenever flatWeight > 0, even if
            // mountainWeight is larger. flatY is kept for the floating-island step.
            flatY = flatTerrain(fx, fz)*flatWeight;
            if (height < ocess)//海平面以下时，表面高低起伏变平
                flatY *= (0.2f * vyx + 0.2f);
            else
                flatY *= (0.3f * vyx + 0.3f);
            height+= flatY;
        }

        //mountain
        else if (mountainWeight > 0)
        {
            float m =mountainTerrain(fx, fz) * mountainWeight;

            if (height < ocess)//海平面以下时，表面高低起伏变平
                m *= (0.2f * vyx + 0.2f);
            else
                m *= (0.3f * vyx + 0.3f);

            height+= m;
        }

        float mh =height;

        //峡谷
        if (height > ocess && flatWeight > 0 && oceanWeight <= 0)
        {
            // Nonzero only where |noise| < 0.1, that is, along the zero-crossing lines of this
            // field. This cuts narrow winding channels up to 6 * flatWeight deep.
            float trench = Mathf.Clamp01(0.1f - System.Math.Abs(noise.Noise(fx * 0.003f + 10, fz * 0.003f + 10))) * flatWeight;
            if (trench > 0)
            {
                // Raises the water to just under the uncut surface so the channel floods. For
                // example, height 10 and trench 0.05 give a water level of 9 and a floor of 7.
                ocess = Mathf.Max(height - 1, ocess);
                height -= trench * 60;
                b = Biome.CANYON;
            }
        }

        if (oceanWeight > 0)
        {

            // Nonzero only where climes < -0.6 and oceanWeight > 0.2.
            float isl = Mathf.InverseLerp(-0.6f, -0.65f, climes) * Mathf.InverseLerp(0.2f, 0.3f, oceanWeight);
            float desertY = desertTerrain(x, z, roughness);
            float hy = Mathf.Lerp(desertY, height, isl);
            // Blends toward the desert height by oceanWeight, while isl pulls back toward the
            // existing height. For example, oceanWeight 1 and isl 0 give height = desertY.
            height = Mathf.Lerp(height, hy, oceanWeight);
            if (isl > 0.2f) b = Biome.DESERT;
        }

        if (flatWeight > 0 || mountainWeight > 0)
        {
            // Uses the current height as the vertical coordinate, scaled by 0.1 to 0.15 through
            // vyx. The local variable shadows the field, hence this.noise3d.
            float noise3d = this.noise3d.Noise(x * 0.005 + 100, height * nLerp(vyx, 0.1f, 0.15f), z * 0.005 + 100);
            height += noise3d * 5;
        }

        float volcano = 0;
        if (height < 0)
        {
            // Only ground below 0 can form a volcano; the factor ramps from 0 at height 0 to full
            // at -8.
            volcano = System.Math.Abs(this.noise.Noise(fx * 0.0018f, fz * 0.0018f)) *
                      Mathf.InverseLerp(0, -8, height);
            if (volcano > 0.55f && roughness < 0) // 火山
            {
                // Traced: height -10 and volcano 0.6 give -10 + 15 = 5, then 5 * 0.2 = 1, then 1 -
                // 4 = -3. Max with the old height means the result is never lower than before,
                // here -3.
                float value = volcano - 0.55f;
                float add = value * 300;
                float v = height;
                height += add;
                if (height > 0)
                {
                    height = height * 0.2f;
                }
                height -= 4f;
                height = Mathf.Max(height, v);
            }
        }

        float cloud = 0;
        Noise2D.Value dv = this.noise.DNoise(x * 0.0021f, z * 0.0021f);
        if (dv.value < -0.69f) // 悬浮岛
        {
            // Because dv.value < -0.69, the divisor is below 0.4, so y exceeds 2.5. After
            // subtracting 2.5 it grows sharply as the value nears -1.09. For example, -0.79 gives
            // 3.33 - 2.5 = 0.83.
            float y = 1 / (dv.value + 1.09f);

            cloud = 0.9f - (dv.dx * dv.dx + dv.dy * dv.dy) * 0.1f;
            // Cloud fades out between height -2 and 0, so islands over higher ground carry no
            // cloud.
            cloud *= Mathf.InverseLerp(-2, 0, height);
            y -= 2.5f;
            if (y<0) y=0;
            float h = y * 15 + roughness * 1 - 30 + flatY * y;

            if (cloud > 0.88f)
            {
                h -= ((cloud - 0.88f) * 150) + 2;
            }

            if (cloud > 0.89f && h > height)
            {
                cloud = 1;
            }
            float pool = 0;
            if (h > height - 2)
            {
                // A pool forms where this warped noise lies within 0.15 of zero; it sinks the
                // island surface by 2 and marks cloud 0.95.
                pool = Mathf.Clamp01(0.15f - System.Math.Abs(noise.Noise(dv.dx * 1.3 * cloud * cloud + x * 0.0021f, dv.dy * 1.3 * cloud * cloud + z * 0.0021f))); //悬浮岛
                if (pool > 0.01f)
                {
                    h -= 2f;
                    cloud = 0.95f;
                }
            }

            // An island surface 5 or more below the terrain is hidden, so its cloud is cleared.
            if (h <= height - 5)
            {
                cloud = 0;
            }

            // The island can only raise the column, never lower it.
            height = Mathf.Max(height, h);
        }
        else
            cloud = 0;


        // Zero wherever cloud is 1. The roughness factor is 0 at roughness -0.03 or less and 1 at
        // 0.02 or more.
        float sinkHole = Mathf.InverseLerp(0, -0.1f, climes) *
                         Mathf.InverseLerp(0.2f, 0.3f, vyx) *
                         Mathf.InverseLerp(-3, 2, roughness * 100) *
						 Mathf.Clamp01(1f-cloud);
        if (sinkHole > 0)
        {
            float vy2 = this.noise.Noise(fx * 0.0017, fz * 0.0017);

            sinkHole = Mathf.InverseLerp(0.5f, 0.6f, vy2) * sinkHole;
            if (sinkHole > 0)
            {
                // Subtracts up to 0.9 near zero crossings of another field, breaking the sinkhole
                // into separate patches.
                float hd = Mathf.Clamp01(0.3f - System.Math.Abs(this.noise.Noise(fx * 0.005, fz * 0.005)));
                sinkHole -= hd * 3;

            }


            // Above 0.45, both water and ground drop 30, keeping their difference. Between 0.4 and
            // 0.45, the water drops only if the ground was above it, so flooded ground ends up 30
            // deeper under the old water level.
            if (sinkHole > 0.45f)
            {
                ocess -= 30;
                height -= 30;
            }
            else if (sinkHole > 0.4f)
            {
                if (height > ocess)
                {
                    ocess -= 30;
                }
                height -= 30;
            }
        }

        // These overrides cascade by depth below the water level, and a later match replaces an
        // earlier one. For example, 25 below gives RIVER, then WATERPLANT, then DEEPWATER, then
        // BERG. BERG and UNDERCAVE ignore the CANYON/OCEAN exemption.
        if (height < ocess + 2 && b != Biome.CANYON && b != Biome.OCEAN)
        {
            b = Biome.RIVER;
        }

        if (height < ocess && b != Biome.CANYON && b != Biome.OCEAN)
        {
            b = Biome.WATERPLANT;
        }

        if (height < (ocess - 3) && b != Biome.CANYON && b != Biome.OCEAN)
        {
            b = Biome.DEEPWATER;
        }

        if (height < (ocess - 20) && volcano < 0.6f)
        {
            b = Biome.BERG;
        }

        if (height < (ocess - 50) && volcano < 0.6f)
        {
            b = Biome.UNDERCAVE;
            if (vyx < -0.4f && continent > 10)
            {
                b = Biome.CAVEGLOW;
            }
        }

        // Each unit of height (clamped to 0–150) lowers continent by 0.2. For example, continent
        // 20 at height 50 becomes 10, which is also the returned temperature.
        continent -= Mathf.Clamp(height, 0, 150) * 0.2f;

        if (continent < 0 && vx > 0 && height >= ocess)
        {
            b = Biome.PEBBLES;

            if (height > 2 && vyx < -0.45f && continent < -5)
            {
                b = Biome.SALTER;
            }
        }

        if (continent < (-9) && vx <= -0.6f)
        {
            b = Biome.FROZEN;
        }

        float tempreture = height < 0 ? (-height * 0.3f) : height;

        // These x bands override every earlier choice. x >= 500 keeps the computed biome, and
        // below -300 only depth-based overrides apply, with a shallower cave threshold of 30.
        if (x < -300)
        {
            if (height < (ocess - 3))
            {
                b = Biome.DEEPWATER;
            }

            if (height < (ocess - 20))
            {
                b = Biome.BERG;
            }

            if (height < (ocess - 30))
            {
                b = Biome.UNDERCAVE;
                if (vyx < -0.2f && continent > 6)
                {
                    b = Biome.CAVEGLOW;
                }
            }
        }
        else if (x < -100)
        {
            b = Biome.DUNE;
        }
        else if (x < 100)
        {
            b = Biome.MOUNTAINTOP;
        }
        else if (x < 300)
        {
            b = Biome.OCEAN;
        }
        else if (x < 500)
        {
            b = Biome.PEBBLES;
        }


        // The casts truncate toward zero. Cloud in [0, 1] becomes 0–100; continent stays within
        // about -45..45, so it fits an sbyte.
        return new SurfaceProperties()
        {
            height = (short)height,
            depth = -300,
            waterHeight = (short)ocess,
            sinkHole = (byte)(Mathf.Max(sinkHole, 0f) * 100f),
            volcanoOrCloud = (byte)(cloud * 100f),
            biome = b,
            temperature = (sbyte)continent
        };
    }
}
