/*
 * Plays the player's footstep, climb, jump and water sounds. Each frame, Update installs a
 * callback on the camera effect's bob step. When that callback runs, it reads the block below the
 * player's position. If sound is not muted and the motor is grounded on a solid or diggable block,
 * it plays a random clip from the WalkSounds array that matches the block's dig sound. The jump
 * and water methods take no arguments and start or stop the walk source and the audio of the two
 * water GameObjects.
 */
using System;
using UnityEngine;
using Syravia.Terrain.chunk;

public class PlayerSoundController : MonoBehaviour
{
    public TerrainLoader terrain;   
    public CharacterMotor motor;
    public CameraEffect cameraEffect;
    public WalkSounds walkSounds;
    public AudioClip jumpSound; 
    public AudioSource walkSoundsSource;
    public GameObject waterSoundsSource;
    public GameObject waterSplashSoundSource;        
    public float audioStepLength = 0.3f;
    private GameObject player;
    
    void Awake () {        
        player = gameObject;        
    }
                                
    // Update is called once per frame
    void Update () { 
        // Assigning with = replaces whatever callback the camera effect held, so repeated frames
        // never stack copies. The delegate reads the player's position and the motor state at the
        // moment the step fires.
        cameraEffect.BobStepCallback = delegate() {
            IWorld world = terrain.world;
            Vector3 pos = player.transform.position;            
            // Flooring keeps negative coordinates in the correct voxel, so x = -0.3 maps to -1,
            // where a cast would give 0.
            int x = Mathf.FloorToInt (pos.x);
            int y = Mathf.FloorToInt (pos.y);
            int z = Mathf.FloorToInt (pos.z);
            // For pos.y = 12.4, y is 12, so the block read is voxel 11, the one below the
            // position's voxel.
            BlockType block = world[x, y-1, z].type;            
            // Either flag is enough, so a diggable block that is not solid still gives steps.
            if (!NGUITools.mute && motor.grounded && (block.solid || block.diggable) ){            
                // Each branch checks its array length first, because Random.Range(0, 0) returns 0
                // and indexing an empty array would throw. The integer upper bound is exclusive,
                // so three clips give index 0, 1 or 2.
                if (block.digSound == BlockType.DigSound.Grass && walkSounds.grassStep.Length > 0){
                       walkSoundsSource.PlayOneShot (walkSounds.grassStep[UnityEngine.Random.Range(0, walkSounds.grassStep.Length)]);         
                       
                }
                if (block.digSound == BlockType.DigSound.Soil && walkSounds.dirtStep.Length > 0){                                                        
                           walkSoundsSource.PlayOneShot (walkSounds.dirtStep[UnityEngine.Random.Range(0, walkSounds.dirtStep.Length)]);
                           
                }
                else if (block.digSound == BlockType.DigSound.Stone && walkSounds.stoneStep.Length > 0){                                                        
                           walkSoundsSource.PlayOneShot (walkSounds.stoneStep[UnityEngine.Random.Range(0, walkSounds.stoneStep.Length)]);    
                           
                }
                else if (block.digSound == BlockType.DigSound.Sand && walkSounds.sandStep.Length > 0){                                                        
                            walkSoundsSource.PlayOneShot (walkSounds.sandStep[UnityEngine.Random.Range(0, walkSounds.sandStep.Length)]);   
                           
                }
                else if (block.digSound == BlockType.DigSound.Wood && walkSounds.woodStep.Length > 0){                                                        
                           walkSoundsSource.PlayOneShot (walkSounds.woodStep[UnityEngine.Random.Range(0, walkSounds.woodStep.Length)]);     
                           
                }
                else if (block.digSound == BlockType.DigSound.Snow && walkSounds.snowStep.Length > 0){                                                        
                           walkSoundsSource.PlayOneShot (walkSounds.snowStep[UnityEngine.Random.Range(0, walkSounds.snowStep.Length)]);     
                           
                    }
                else if (block.digSound == BlockType.DigSound.Glass && walkSounds.glassStep.Length > 0){                                                        
                           walkSoundsSource.PlayOneShot (walkSounds.glassStep[UnityEngine.Random.Range(0, walkSounds.glassStep.Length)]);      
                           
                }
                else if (block.digSound == BlockType.DigSound.Ice && walkSounds.iceStep.Length > 0){                                                        
                           walkSoundsSource.PlayOneShot (walkSounds.iceStep[UnityEngine.Random.Range(0, walkSounds.iceStep.Length)]);      
                           
                }
                else if (block.digSound == BlockType.DigSound.Metal && walkSounds.ironStep.Length > 0){                                                        
                           walkSoundsSource.PlayOneShot (walkSounds.ironStep[UnityEngine.Random.Range(0, walkSounds.ironStep.Length)]);     
                           
                }
            }
            // Separate from the ground check, this needs the motor airborne with its climb flag
            // set.
            if (!NGUITools.mute && !motor.grounded && motor.climb.climb && walkSounds.climbStep.Length > 0) {
                walkSoundsSource.PlayOneShot (walkSounds.climbStep[UnityEngine.Random.Range(0, walkSounds.climbStep.Length)]);                 
            }  
        };
    }                                

    void OnEnterWater ()
    {
        // No splash starts while waterSoundsSource is already playing.
        if (!NGUITools.mute && !waterSoundsSource.audio.isPlaying) {
            waterSplashSoundSource.audio.Play();
        }
    }

    void OnLeaveWater ()
    {
        // Both sources stop whether or not sound is muted.
        waterSoundsSource.audio.Stop();
        waterSplashSoundSource.audio.Stop();
    }

    void OnWaterSurface ()
    {
        waterSoundsSource.audio.Stop();
    }

    void OnWaterDive ()
    {
        if (!NGUITools.mute) {
            waterSoundsSource.audio.Play();
        }
    }

    void OnJumped ()
    {
            // The integer range 0..5 yields 0 to 4, so the jump sound plays on about one
            // qualifying jump in five, and only when neither the walk source nor the water source
            // is playing.
            int rnd = UnityEngine.Random.Range(0, 5);
            if (!NGUITools.mute && !walkSoundsSource.audio.isPlaying && !waterSoundsSource.audio.isPlaying && rnd == 0) {
                // Play uses the source's assigned clip, unlike the PlayOneShot footsteps, so the
                // jump clip is set first.
                walkSoundsSource.audio.clip = jumpSound;
                walkSoundsSource.audio.Play();
            }
    }

    /// <summary>
    /// Serializable lets Unity show and save these arrays as a nested group on the component. Any
    /// array may be left empty, since each use checks its length.
    /// </summary>
    [Serializable]
    public class WalkSounds
    {
        public AudioClip[] grassStep;
        public AudioClip[] dirtStep;
        public AudioClip[] stoneStep;
        public AudioClip[] sandStep;
        public AudioClip[] woodStep;
        public AudioClip[] snowStep;
        public AudioClip[] glassStep;
        public AudioClip[] iceStep;
        public AudioClip[] ironStep;
        public AudioClip[] climbStep;
    }
}
