/*
 * Implements IWorld without storing any terrain. Every voxel with negative y reads as rock and
 * every other voxel reads as empty, and writes are discarded. Loading, saving, following and
 * radius calls do nothing, the counts are zero and GetEnvironment returns a default
 * SurfaceProperties with a zero adjustment. The bed, chest, data and Modify members throw
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

public class FakeWorld : IWorld
{
    public Block this[int wx, int wy, int wz]
    {
        get
        {
            // A read depends only on wy, so (3, -1, 7) gives rock and (3, 0, 7) gives none.
            if (wy < 0)
                return new Block(BlockTypes.Rock);
            return new Block(BlockTypes.None);
        }
        set { }
    }

    public event ChunkDroppedEventHandler ChunkDroppedEvent;
    public event ChunkLoadedEventHandler ChunkLoadedEvent;
    /// <summary>
    /// SetVisibleRadii ignores its arguments, so both radii stay at 100 on each axis.
    /// </summary>
    public Vector3i MinVisibleRadius { get { return new Vector3i(100,100,100); } }
    public Vector3i MaxVisibleRadius { get { return new Vector3i(100,100,100); } }
    public void SetVisibleRadii(Vector3i MinVisibleRadius, Vector3i MaxVisibleRadius)
    {
    }

    public void InitPlayer(Vector3i point)
    {

    }

    public void FollowPlayer(Vector3i point){ }
    public void Save(){ }
    public void Stop(){ }
    public int Pending () { return 0; }
    public int ChunkCount { get { return 0; } }
    /// <summary>
    /// Apart from event subscriptions, Mode is the only member that keeps a value between calls.
    /// </summary>
    public WorldMode Mode { get; set; }
    public void AddBed(Bed bed)
    {
        throw new NotImplementedException();
    }

    public event BlockPlacedDelegate BlockPlacedEvent;
    /// <summary>
    /// Forwards to the integer indexer, so the same y-below-zero rule applies and writes are
    /// dropped here too.
    /// </summary>
    public Block this[Vector3i voxel]{
        get{
            return this[voxel.X, voxel.Y, voxel.Z];
        } set{
            this[voxel.X, voxel.Y, voxel.Z] = value;
        }
    }
    public SurfaceProperties GetEnvironment (Vector3i voxel, out int yadj)
    {
        yadj = 0;
        return new SurfaceProperties ();
    }

    public void removeBed(Vector3i bed)
    {
        throw new NotImplementedException();
    }

    public List<Bed> GetBeds()
    {
        throw new NotImplementedException();
    }

    public event OnBedChangedDelegate BedChanged;

    public List<LootItem> GetChestContent (Vector3i chestCoord)
    {
        throw new System.NotImplementedException ();
    }

    public void SetChestContent (Vector3i chestCoord, List<LootItem> items)
    {
        throw new System.NotImplementedException ();
    }

    public void DeleteChest(Vector3i chestCoord)
    {
        throw new NotImplementedException();
    }

    public object GetData (Vector3i chestCoord)
    {
        throw new NotImplementedException();
    }

    public void SetData (Vector3i chestCoord, object obj)
    {
        throw new NotImplementedException();
    }

    public void DeleteData (Vector3i chestCoord)
    {
        throw new NotImplementedException();
    }

    public object GetData (string key)
    {
        throw new NotImplementedException();
    }

    public void SetData (string key, object obj)
    {
        throw new NotImplementedException();
    }

    public void DeleteData (string key)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Each read builds a new MemoryWorldPersistence with the seed "seed", and assignments are
    /// ignored.
    /// </summary>
    public IWorldPersistence persistence { get { return new MemoryWorldPersistence ("seed"); } set{ } }

    public void Modify(Dictionary<Vector3i, Block> blocks)
    {
        throw new NotImplementedException();
    }

    public void Modify(Dictionary<Vector3i, Block> blocks, Action OnComplete)
    {
        throw new NotImplementedException();
    }

}
