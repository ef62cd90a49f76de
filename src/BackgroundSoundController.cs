/*
 * Chooses background music on a two-second poll. Away from a boss, it finds the biome at this
 * object's voxel and treats a spot between the environment's depth and ten voxels below its height
 * as CAVE; when the biome changes, it cross-fades to a random clip from that biome's set. BossNear
 * and NoBoss, which BossSoundCheck sends by name, flip a flag that makes the poll play a random
 * boss clip instead and later fall back to biome music. All fades act on the one shared
 * AudioSource, and muting fades it out and resets the remembered biome.
 */
using UnityEngine;
using System.Collections;
using System;

public class BackgroundSoundController : MonoBehaviour
{
    public TerrainLoader terrain;
    [Serializable]
    public class SoundSet
    {
        public AudioClip[] backgroundSounds;
    }

    public AudioClip[] bossSounds;

    /// <summary>
    /// Sounds for biomes correspond to biome enum values
    /// </summary>
    public SoundSet[] biomes;

    // No biome yet, so the first check plays the music of whatever biome the player starts in.
    private Syravia.Terrain.Biome previousBiome = (Syravia.Terrain.Biome)(-1);

    public AudioSource backgroundSoundsSource;

    /// <summary>
    /// Set by BossNear and cleared by NoBoss; while it is true the poll skips the biome check
    /// entirely.
    /// </summary>
    private bool bossNear;
    /// <summary>
    /// Keeps the boss clip from restarting on every poll, and tells NoBoss whether there is boss
    /// music to fade out.
    /// </summary>
    private bool bossMusicPlaying;

    public float maxBackgroundVolume = 0.2f;

    /// <summary>
    /// Volume change per second; at 0.1, a fade from 0.2 down to 0.01 takes about 1.9 seconds.
    /// </summary>
    public float fadeSpeed = 0.1f;

    void Start()
    {
        StartCoroutine(SoundUpdate());
    }

    private IEnumerator SoundUpdate()
    {

        while (true)
        {

            // The wait comes first, so nothing plays during the first two seconds.
            yield return new WaitForSeconds(2f);
            if (!NGUITools.mute && !GameSettings.backSoundsMute)
            {
                if (!bossNear)
                {
            
                    //Check biome
                    Syravia.MathLib.Vector3i voxel = Syravia.MathLib.Vector3i.Floor(gameObject.transform.position);
                    int yadj;
                    var area = terrain.world.GetEnvironment(voxel, out yadj);

                    var block = terrain.world[voxel];

                    var biome = area.biome;

                    // Example: height 40, depth 5, yadj 0. Y 20 gives 20 < 30 and 20 > 5, so the
                    // biome becomes CAVE; Y 35 keeps the surface biome.
                    if(voxel.Y - yadj < area.height - 10 && voxel.Y - yadj > area.depth ) { //We are inside the cave surface
                        biome = Syravia.Terrain.Biome.CAVE;
                    }

                    if (previousBiome != biome)
                    {
                        // The array is indexed by the enum's integer value, so it needs an entry
                        // for every biome, CAVE included.
                        var biomeSounds = biomes[(int)biome];

                        // Stored before the length check, so a biome with no clips logs once
                        // rather than on every poll.
                        previousBiome = biome;

                        if (biomeSounds.backgroundSounds.Length > 0)
                        {
                            StartCoroutine(StartPlayer(biomeSounds.backgroundSounds[UnityEngine.Random.Range(0, biomeSounds.backgroundSounds.Length)]));
                        }
                        else
                        {
                            Debug.Log("No sound for this biome");
                        }
                    }
                }
                else
                {
                    // With no boss clips the flag stays false, and the biome music already playing
                    // simply continues.
                    if (bossSounds.Length > 0 && !bossMusicPlaying)
                    {
                        StartCoroutine(StartPlayer(bossSounds[UnityEngine.Random.Range(0, bossSounds.Length)]));
                        bossMusicPlaying = true;
                    }
                }
            }
            else
            {
                StartCoroutine(StopPlayer());
                // Unmuted, the next poll plays the biome's music again.
                previousBiome = (Syravia.Terrain.Biome)(-1);
            }

        }
    }

    /// <summary>
    /// The fade-out stops at 0.01 rather than zero, so the new clip fades in from about that level
    /// up to maxBackgroundVolume, possibly overshooting by one frame's step.
    /// </summary>
    private IEnumerator StartPlayer(AudioClip clip)
    {

        //Fading out Current sound
        while (backgroundSoundsSource.volume > 0.01f)
        {
            // Scaled by frame time so the fade rate per second does not depend on the frame rate.
            backgroundSoundsSource.volume -= Time.deltaTime * fadeSpeed;
            yield return new WaitForEndOfFrame();
        }

        backgroundSoundsSource.Stop();

        yield return new WaitForEndOfFrame();

        //Fade In new sound

        backgroundSoundsSource.clip = clip;
        backgroundSoundsSource.Play();

        while (backgroundSoundsSource.volume < this.maxBackgroundVolume)
        {
            backgroundSoundsSource.volume += Time.deltaTime * fadeSpeed;
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
    }

    private IEnumerator StopPlayer()
    {
        //Fading out Current sound
        while (backgroundSoundsSource.volume > 0.01f)
        {
            // Fades at a fixed 0.1 per second, independent of fadeSpeed.
            backgroundSoundsSource.volume -= Time.deltaTime * 0.1f;
            yield return new WaitForEndOfFrame();
        }

        backgroundSoundsSource.Stop();

        yield return new WaitForEndOfFrame();
    }

    public void BossNear()
    {
        bossNear = true;
    }

    /// <summary>
    /// BossSoundCheck sends this every second while the player is far away, so only the first call
    /// after boss music started fades the source out.
    /// </summary>
    public void NoBoss()
    {
        if (bossMusicPlaying)
        {
            StartCoroutine(StopPlayer());
            // The next poll plays the biome's music again, though the biome is the same.
            previousBiome = (Syravia.Terrain.Biome)(-1);
        }
        bossNear = false;
        bossMusicPlaying = false;
    }
}
