/*
 * Runs creature spawning around the player. A coroutine started in Start runs every 3 seconds: it
 * recounts live creatures per spec, destroys those more than 60 units from the player, and then
 * calls TrySpawners. TrySpawn checks a spawn against global switches, the child-count cap, the
 * spec's maxCount, the distance to the spawner and the block light. It then finds a position with
 * the spec's SpawnStrategy and starts the Spawn coroutine, while ForceSpawn skips those checks.
 * Spawn loads the prefab asynchronously, shows a summon effect and places the creature as a child
 * of this object, so childCount acts as the population measure for the caps.
 */
using System;
using System.Collections;
using System.Text;


using UnityEngine;
using Syravia.Terrain;
using chunk = Syravia.Terrain.chunk;
using Syravia.MathLib;

public partial class MOBManagement : MonoBehaviour
{
    /// <summary>
    /// Each name becomes the folder part of the Resources path that Spawn builds, so renaming a
    /// value changes where prefabs are loaded from.
    /// </summary>
    public enum ResourceType : byte
    {
        MobsPrefabs,
        BossPrefabs,
        NPCPrefabs,
        PetPrefabs,
        MinesPrefabs,
    }
    /// <summary>
    /// Chooses which position search TrySpawn, ForceSpawn and FindSpawnPosition run for a spec.
    /// </summary>
    public enum SpawnStrategy : byte
    {
        Terrestrial,
        WaterSurface,
        Aquatic
    }

    /// <summary>
    /// Per-creature spawn settings. Entries of mobs are indexed both by the byte value of
    /// chunk.MOBTypes and by Health.mobID, so the array order must match that enum.
    /// </summary>
    [Serializable]
    public class MobSpec
    {
        public ResourceType resource;
        public SpawnStrategy spawnStrategy;
        public float MinDist2ToOrigin;//与世界中心的最小距离平方
        /// <summary>
        /// Search radius used when a caller passes -1 for spawnerDistance.
        /// </summary>
        public int spawnerDistance = 5;
        /// <summary>
        /// Added to the integer block position in Spawn; the default (0.5, 2.5, 0.5) centres the
        /// creature on the block and lifts it 2.5 units.
        /// </summary>
        public Vector3 spawnOffset = new Vector3(0.5f, 2.5f, 0.5f);
        /// <summary>
        /// Per-channel bounds checked against toRGB of the chosen block's light in TrySpawn,
        /// outside Wild mode only.
        /// </summary>
        public Color32 MinLight = new Color32(0, 0, 0 , 255);
        public Color32 MaxLight = new Color32(255, 255, 255, 255);
        public int maxCount = 3;
        /// <summary>
        /// Live count for this spec. CleanMobs rebuilds it every cycle, and Spawn adds one as soon
        /// as a spawn begins, so a pending spawn already counts against maxCount.
        /// </summary>
        internal int count = 0;
    }

    /// <summary>
    /// Terrain指针
    /// </summary>
    public TerrainLoader terrainLoader;
    public WorldManager manager;

    public DayTimeManager timeManager;
    public GameObject summonEffect;
    public Transform player;
    public GameObject damageBarPrefab;
    public GameObject poisonDamagePrefab;
    public GameObject fireDamagePrefab;
    public GameObject darkDamagePrefab;
    public GameObject iceDamagePrefab;
    public GameObject lightingDamagePrefab;
    public GameObject magicDamagePrefab;

    public MobSpec spdier;

    public MobSpec mofashi;

    /// <summary>
    /// Squared in TrySpawn: outside Wild mode, the spawner must by default lie between 10 and 32
    /// units from the player, which is 100 to 1024 squared.
    /// </summary>
    public int maxSpawnDistance = 32;
    public int minSpawnDistance = 10;

    public MobSpec[] mobs;

    /// <summary>
    /// npc和动物后期可能要分开统计？
    /// </summary>
    public int maxMobs = 20;

    /// <summary>
    /// When false, TrySpawn returns at once; ForceSpawn does not read it.
    /// </summary>
    public bool spawnMobs = true;

    /// <summary>
    /// Shared buffer for the prefab path; each Spawn call clears it and takes the string before its
    /// first yield.
    /// </summary>
    private StringBuilder resourceName = new StringBuilder(64);

    private void Start()
    {
        StartCoroutine( SpawnMobs() );
    }


    public void ClearMobs()
    {
        Helper.DestroyChildren( this.gameObject, false );
    }
    /// <summary>
    /// 移除远离摄像机超过60*60方块的生物，并统计剩余生物数量
    /// </summary>
    private void CleanMobs()
    {
        // Counts restart from zero each cycle and are rebuilt only from the children that remain.
        for ( int i = 0; i < mobs.Length; i++ )
        {
            mobs[i].count = 0;
        }
        for ( int i = 0; i < transform.childCount; i++ )
        {
            Transform child = transform.GetChild( i );
            if ( child == null )
            {
                continue;
            }
            // 3600 is 60 squared, so anything more than 60 units from the player in 3D is removed.
            // Unity destroys at the end of the frame, so the child indices stay valid during this
            // loop.
            if ( ( child.position - player.position ).sqrMagnitude > 3600 )
            {
                Destroy( child.gameObject );

                continue;
            }
            Health health = child.GetComponent<Health>();
            //计算怪物数量
            if ( health != null )
            {
                // mobID must be a valid index into mobs; children without Health, such as summon
                // effects, are not counted.
                mobs[ health.mobID ].count++;
            }
        }
    }


    /// <summary>
    /// 得到方块光照等级，此时传入的光照信息是喵的平均值
    /// </summary>
    /// <param name="light">光照等级 [0-15]</param>
    /// <returns>光照信息</returns>
    private Color32 toRGB( chunk.BlockLight light )
    {
        Color sun = timeManager.realSun;
        // Each channel is block light plus sun colour times sky light, scaled by 16. For example,
        // R = 3, sun r = 0.5 and S = 10 give (3 + 5) * 16 = 128. Sums of 16 or more give 255.
        return new Color32( ( byte )Mathf.Min( ( light.R + sun.r * light.S ) * 16, 255 ), ( byte )Mathf.Min( ( light.G + sun.g * light.S ) * 16, 255 ), ( byte )Mathf.Min( ( light.B + sun.b * light.S ) * 16, 255 ), 255 );
    }
    /// <summary>
    /// 生物控制
    /// </summary>
    /// <returns></returns>
    private IEnumerator SpawnMobs()
    {
        // Runs once before the loop. Each later cycle waits 3 seconds, then prunes and recounts
        // before trying the spawners, so maxCount checks see fresh counts.
        WatchSpawners();
        while ( true )
        {
            yield return new WaitForSeconds( 3 );//3秒检查
            CleanMobs();
            TrySpawners();
        }
    }
    /// <summary>
    /// 光照范围检查
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private bool InRange( float min, float max, float value )
    {
        if ( min <= max )
        {
            // Inclusive bounds, so min 0 and max 255 admit every level.
            return ( min <= value ) && ( value <= max );
        }
        else
        {
            return value <= min || value >= max;
        }
    }

    public bool InRange( Color32 minLight, Color32 maxLight, Color32 light )
    {
        // Alpha is not compared; all three colour channels must pass.
        return InRange( minLight.r, maxLight.r, light.r ) && InRange( minLight.g, maxLight.g, light.g ) && InRange( minLight.b, maxLight.b, light.b );
    }

    /// <summary>
    /// Places a mob at a specific location
    /// </summary>
    /// <param name="mobId"></param>
    /// <param name="position"></param>
    /// <param name="mobFunc"></param>
    /// <param name="renWuGuai">是否是任务怪，默认false</param>
    /// <returns></returns>
    public IEnumerator Spawn( chunk.MOBTypes mobId, Vector3i position, Action<GameObject> mobFunc, Quaternion rotation, bool renWuGuai = false )
    {
        // A paused game drops the spawn rather than deferring it.
        if ( Inventory.isPaused )
        {
            yield break;
        }


        //确保任务怪的存在
        if ( !renWuGuai )
        {
            // Non-quest spawns are refused near the world centre outside Wild mode. 8100 is 90
            // squared, measured on the horizontal plane with y zeroed, and the rule applies only
            // while the player's height is between -10 and 20.
            Vector3 playerPos = player.position;
            float playerY = playerPos.y;
            playerPos.y = 0;
            if ( playerPos.sqrMagnitude < 8100f && TerrainLoader.GlobalPersistence.Mode != chunk.WorldMode.Wild && playerY > -10f && playerY < 20f )
            {
                yield break;
            }
        }

        //限制生物数量
        if ( transform.childCount >= maxMobs )
        {
            yield break;
        }



        // Counted before any yield so that overlapping TrySpawn calls for the same spec see this
        // pending spawn.
        MobSpec mob = mobs[ (byte) mobId];
        mob.count++;

        Vector3 mobPosition = new Vector3( position.X, position.Y, position.Z ) + mob.spawnOffset;


        // The path is the ResourceType name, a slash and the MOBTypes name.
        resourceName.Length = 0;
        resourceName.Append( mob.resource );
        resourceName.Append( "/" );
        resourceName.Append( Enum.GetName( typeof( chunk.MOBTypes ), mobId ) );
        ResourceRequest monsterPrefabLoading = Resources.LoadAsync( resourceName.ToString() );
        yield return monsterPrefabLoading;


        //summon effect
        GameObject sumgo = ( GameObject ) Instantiate( summonEffect, mobPosition, Quaternion.identity );
        // Effect and creature are parented here, so both count toward childCount and CleanMobs can
        // destroy them. A destroyed Unity object compares equal to null, which the later checks
        // rely on.
        if ( sumgo != null )
        {
            sumgo.transform.parent = this.transform;
        }
        else
        {
            //summon effect过程中异常退出
            yield break;
        }
        // The waits honour the game pause. During them the effect can be destroyed, for example by
        // CleanMobs, so each step rechecks it before going on.
        yield return StartCoroutine( Helper.WaitForSecondsWithPause( 1 ) );


        //summon effect过程中异常退出
        GameObject monster;
        if ( sumgo != null )
        {
            monster = ( GameObject ) Instantiate( monsterPrefabLoading.asset, mobPosition, rotation );

            if ( monster != null )
            {
                monster.transform.parent = this.transform;
                // setID stores the spec index that CleanMobs later uses to count this creature.
                monster.GetComponent<Health>().setID( ( byte ) mobId );
            }
            else
            {
                //summon effect过程中异常退出
                if ( sumgo != null )
                {
                    Destroy( sumgo );
                }
                yield break;
            }
        }
        else
        {
            //summon effect过程中异常退出
            yield break;
        }

        yield return StartCoroutine( Helper.WaitForSecondsWithPause( 1 ) );


        // The effect is activated only once the creature exists; 0.1 s later the creature itself
        // is activated and handed to mobFunc.
        if ( sumgo != null )
        {
            sumgo.SetActive( true );
        }
        else
        {
            //开始召唤的时候异常退出 事实上没有区别
            yield break;
        }
        yield return StartCoroutine( Helper.WaitForSecondsWithPause( .1f ) );


        //开始召唤的时候异常退出 事实上monster对象不为null没有区别
        if ( monster != null )
        {
            monster.SetActive( true );
            monster.GetComponent<Health>().mobType = mobId;
            if ( mobFunc != null )
            {
                // Lets the caller configure the creature once it is active; it is not called if
                // the creature was destroyed during the last wait.
                mobFunc( monster );
            }
        }
    }
    /// <summary>
    /// 可能的生成
    /// </summary>
    /// <param name="spawnerPos"></param>
    /// <param name="mobId"></param>
    /// <param name="spawnerDistance"></param>
    /// <param name="mobFunc"></param>
    /// <param name="renWuGuai">是否是任务怪，默认false</param>
    public void TrySpawn( Vector3i spawnerPos, chunk.MOBTypes mobId, int spawnerDistance = -1, Action<GameObject> mobFunc = null, bool renWuGuai = false )
    {
        // GameSettings.enableCreatures is consulted only in Perlin mode; spawnMobs applies in
        // every mode.
        if ( ( TerrainLoader.Mode == chunk.WorldMode.Perlin && !GameSettings.enableCreatures ) || !spawnMobs )
        {
            return;
        }

        Vector3 position = player.position;
        float playerY = position.y;
        // Unlike Spawn, this uses the full 3D distance from the origin. Within 90 units, at
        // heights between -10 and 20 and with more than 10 children, nothing spawns.
        if ( playerY > -10f && playerY < 20f && position.sqrMagnitude < 8100f && transform.childCount > 10 )
        {
            return;
        }
        //限制生物数量
        if ( transform.childCount >= maxMobs )
        {
            return;
        }


        MobSpec mob = mobs[ ( byte)mobId ];

        //野外生物数量限制
        if ( TerrainLoader.GlobalPersistence.Mode == chunk.WorldMode.Wild && transform.childCount > 10 )
        {
            return;
        }

        // count may include spawns still pending in Spawn.
        if (mob.count >= mob.maxCount)
        {
            return;
        }

        int maxSpawnDistance2 = this.maxSpawnDistance * this.maxSpawnDistance;
        int minSpawnDistance2 = this.minSpawnDistance * this.minSpawnDistance;
        // With the defaults, a spawner 20 units away gives 400, which lies inside 100..1024 and
        // passes; one 5 units away gives 25 and is rejected.
        if ( TerrainLoader.GlobalPersistence.Mode != chunk.WorldMode.Wild )
        {
            //距离检测
            float sqrMagnitude = ( player.position - new Vector3( spawnerPos.X, spawnerPos.Y, spawnerPos.Z ) ).sqrMagnitude;          
            if ( sqrMagnitude > maxSpawnDistance2)
            {
                return;
            }
            else if ( sqrMagnitude < minSpawnDistance2 )
                return;
        }


        Vector3i pos = new Vector3i();
        if ( spawnerDistance == -1 )
        {
            spawnerDistance = mob.spawnerDistance;
        }
        // Each search returns false when nothing fits, which abandons this attempt, so pos is used
        // only after a successful search.
        switch( mob.spawnStrategy )
        {
            case SpawnStrategy.Aquatic:
                if ( !findAquaticPosition( spawnerPos, spawnerDistance, out pos ) )
                {
                    return;
                }
                break;
            case SpawnStrategy.Terrestrial:
                if( !findTerrestrialPosition( spawnerPos, spawnerDistance, out pos ) )
                {
                    return;
                }
                break;
            case SpawnStrategy.WaterSurface:
                if( !findWaterSurfacePosition( spawnerPos, spawnerDistance, out pos ) )
                {
                    return;
                }
                break;
        }

        //得到光照信息
        chunk.Block _block = terrainLoader.world[ pos ];
        // Light is read at the chosen position, not at the spawner, and the check is skipped in
        // Wild mode.
        if ( TerrainLoader.GlobalPersistence.Mode != chunk.WorldMode.Wild )
        {
            if ( !InRange( mob.MinLight, mob.MaxLight, toRGB( _block.light ) ) )
            {
                return;
            }
        }

        //本身满足条件生成喵
        StartCoroutine( Spawn( mobId, pos, mobFunc, Quaternion.Euler( new Vector3( 0, UnityEngine.Random.Range( 0, 360f ), 0 ) ), renWuGuai ) );
    }

    /// <summary>
    /// 跳过环境检查生成，最多生成8*8*8方块点附近（在spawnerPos和八个顶点之间的某个位置生成）
    /// </summary>
    /// <param name="spawnerPos"></param>
    /// <param name="mobId"></param>
    /// <param name="spawnerDistance"></param>
    /// <param name="mobFunc"></param>
    /// <param name="rotation"></param>
    /// <param name="renWuGuai">是否是任务怪，默认false</param>
    public void ForceSpawn( Vector3i spawnerPos, chunk.MOBTypes mobId, int spawnerDistance = -1, Action<GameObject> mobFunc = null, Quaternion rotation = new Quaternion(), bool renWuGuai = false )
    {
        // Refused in Wild mode, but skips the population, distance, light and spawnMobs checks.
        // Spawn still applies its own pause, centre-area and maxMobs checks.
        if ( TerrainLoader.GlobalPersistence.Mode == chunk.WorldMode.Wild )
        {
            return;
        }

        // The parameter's default can only be all zeros, which is no rotation: none given means identity.
        if ( rotation.x == 0f && rotation.y == 0f && rotation.z == 0f && rotation.w == 0f )
        {
            rotation = Quaternion.identity;
        }

        MobSpec mob = mobs[ ( byte)mobId ];
        Vector3i pos = new Vector3i();
        if ( spawnerDistance == -1 )
        {
            spawnerDistance = mob.spawnerDistance;
        }
        switch( mob.spawnStrategy )
        {
            case SpawnStrategy.Aquatic:
                if ( !findAquaticPosition( spawnerPos, spawnerDistance, out pos ) )
                    return;
                break;
            case SpawnStrategy.Terrestrial:
                if( !findTerrestrialPosition( spawnerPos, spawnerDistance, out pos ) )
                    return;
                break;
            case SpawnStrategy.WaterSurface:
                if( !findWaterSurfacePosition( spawnerPos, spawnerDistance, out pos ) ) return;
                break;
        }
        StartCoroutine( Spawn( mobId, pos, mobFunc, rotation, renWuGuai ) );
    }

    /// <summary>
    /// 寻找生成位置，一样最大是8*8*8方块点，生物光照等级检查等跳过
    /// </summary>
    /// <param name="spawnerPos"></param>
    /// <param name="mobId"></param>
    /// <param name="spawnerDistance"></param>
    /// <returns></returns>
    public Vector3i FindSpawnPosition( Vector3i spawnerPos, chunk.MOBTypes mobId, int spawnerDistance = -1 )
    {
        MobSpec mob = mobs[ ( byte)mobId ];
        Vector3i pos = new Vector3i();
        if ( spawnerDistance == -1 )
        {
            spawnerDistance = mob.spawnerDistance;
        }
        // The searches' results are ignored, so when nothing fits the caller gets whatever the
        // search wrote to pos.
        switch( mob.spawnStrategy )
        {
            case SpawnStrategy.Aquatic:
                findAquaticPosition( spawnerPos, spawnerDistance, out pos );
                break;
            case SpawnStrategy.Terrestrial:
                findTerrestrialPosition( spawnerPos, spawnerDistance, out pos );
                break;
            case SpawnStrategy.WaterSurface:
                findWaterSurfacePosition( spawnerPos, spawnerDistance, out pos );
                break;
        }
        return pos;
    }

    /// <summary>
    /// 计算指定位置最近的生物
    /// </summary>
    /// <param name="position"></param>
    /// <param name="predicate"></param>
    /// <returns></returns>
    public GameObject closest( Vector3 position, Predicate<GameObject> predicate )
    {
        // nearest == null lets the first eligible child set the baseline; after that, only
        // strictly nearer children are tested.
        GameObject nearest = null;
        float nearestDist2 = 0;
        for ( int i = 0; i < transform.childCount; i++ )
        {
            Transform child = transform.GetChild( i );
            if ( child == null )
            {
                continue;
            }
            Health monster =  child.GetComponent<Health>();
            // Dead creatures are skipped; children with no Health, such as summon effects, remain
            // candidates if predicate accepts them.
            if ( monster != null && monster.IsDead() ) {
                continue;
            }
            float dist2  = ( child.transform.position - position ).sqrMagnitude;          
            if( dist2 < nearestDist2 || nearest == null )
            {
              // predicate is called only for children that would be nearer, so it may run fewer
              // times than there are children.
              if ( !predicate(child.gameObject))
                   continue;

              nearest = child.gameObject;
              nearestDist2 = dist2;
            }
        }
        // Null when no child qualifies.
        return nearest;
    }

    /// <summary>
    /// New cap for the childCount checks in TrySpawn and Spawn; it does not remove existing
    /// children.
    /// </summary>
    public void MaxMobsCount( int count )
    {
        maxMobs = count;
    }
}
