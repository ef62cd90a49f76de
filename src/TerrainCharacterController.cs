/*
 * Moves a character through voxel terrain with an axis-aligned box collider built in Awake, and
 * OnReloadWorld rebuilds that collider against terrain.getWorld(). Move scales the box, lifts a
 * horizontally still character that overlaps solid voxels, lets the collider clip the delta, then
 * moves through the CharacterController or by setting the position directly. Interactive blocks
 * raise OnTouching both from collider hits and from a scan of the box after moving.
 */
using System;
using UnityEngine;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using Syravia.Terrain.collider;

public abstract class TerrainCharacterController : MonoBehaviour
{
	public delegate void OnTouchingDelegate(Block block);
	public event OnTouchingDelegate OnTouching;
	
	public bool debug;
	public bool isGrounded;
	/// <summary>
	/// These are half-extents, so the default box is 0.8 wide and deep and 1.8 tall, centred on the
	/// transform.
	/// </summary>
	public Vector3 eRadius = new Vector3(0.4f, 0.9f, 0.4f);

	[HideInInspector]
	public Vector3 velocity;

    [HideInInspector]
	public CollisionFlags collisionFlags;

	protected Transform tr;
	protected TerrainLoader terrain;	
	protected CharacterController controller;	
	public AABBTerrainCollider collider;
	/// <summary>
	/// Set only when Move positions the transform itself and the collider reports a collision;
	/// otherwise it keeps its last value.
	/// </summary>
	private float _collisionDT = 0;
	public float CollisionDT{ get{ return _collisionDT; } }

	public virtual void Awake ()
	{
	    tr = transform;
		terrain = MasterDatabase.instance.terrain;
		collider = getCollider ();
		collider.OnCollide += OnCollisionHandler;
		controller = GetComponent<CharacterController>();
	}
	
	public void OnReloadWorld(){
		collider.OnCollide -= OnCollisionHandler;
		collider = getCollider ();
		collider.OnCollide += OnCollisionHandler;
	}
	
	protected AABBTerrainCollider getCollider(){
		// Built from the unscaled eRadius; Move replaces the box with a scaled one before each
		// clip.
		return new AABBTerrainCollider(new Syravia.MathLib.AABB(-eRadius, eRadius), terrain.getWorld());
	}

	public Bounds GetBounds ()
	{
	    // Bounds takes a full size: twice the half-extents, scaled as Move scales the collider's box.
	    return new Bounds (tr.position, Vector3.Scale (eRadius*2, tr.lossyScale));
	}

	// Intended for debugging purposes only
	void OnDrawGizmos ()
	{
		Gizmos.DrawWireCube (transform.position, Vector3.Scale (eRadius*2, transform.lossyScale));
	}

	void OnCollisionHandler (TerrainColliderHit hit)
	{
	    // When disabled, hits raise neither OnTouching nor the message.
	    if (!enabled)
	        return;
		
		if (debug)
			Debug.Log ("TERRAIN: voxel = " + hit.voxel.ToString());
		
		// Raise touching event
		if (OnTouching != null && hit.block.type.interactive){
			OnTouching(hit.block);
		}		

		// DontRequireReceiver avoids an error when no component on this object handles
		// OnTerrainColliderHit.
		SendMessage ("OnTerrainColliderHit", hit, SendMessageOptions.DontRequireReceiver);
	}

	public CollisionFlags Move (Vector3 deltaMove)
	{
		if (!enabled)
			return collisionFlags;
	
		if (debug){
			Debug.Log (string.Format ("from {0} to {1} delta {2}", 
				tr.position.ToString ("F7"),
				(deltaMove + tr.position).ToString ("F7"),
				deltaMove.ToString("F7")));
		}
		
		collider.debug = debug;
        // With scale (2, 1, 2), the default half-extents become 0.8, 0.9 and 0.8.
        Vector3 scaledEradius = Vector3.Scale(eRadius, transform.lossyScale);
		collider.aabb= new Syravia.MathLib.AABB(-scaledEradius, scaledEradius);		
		
		Syravia.MathLib.Vector3i minVoxel = Syravia.MathLib.Vector3i.Floor(tr.position + collider.aabb.min);
		Syravia.MathLib.Vector3i maxVoxel = Syravia.MathLib.Vector3i.Floor(tr.position + collider.aabb.max);
		
		// Hack to prevent character "dig" itself up
		if (Math.Abs(deltaMove.x) <= float.Epsilon && Math.Abs(deltaMove.z) <= float.Epsilon){	
			for (int i = minVoxel.X; i <= maxVoxel.X; ++i) {
				for (int k = minVoxel.Y; k <= maxVoxel.Y; ++k) {
					for (int j = minVoxel.Z; j <= maxVoxel.Z; ++j) {
						if (terrain.world[i, k, j].IsSolid) { // found solid block counting wise collider bounds.
							// This is how far the box bottom sits below the top of its lowest
							// voxel row, minus half a block. A bottom at 10.3 gives 11 - 10.3 -
							// 0.5 = 0.2, so a non-rising move becomes 0.1 upward. A bottom at 10.6
							// gives -0.1 and is left alone.
							float depth = (minVoxel.Y + 1) - (tr.position + collider.aabb.min).y;
							depth -= 0.5f;
							if (depth > 0 && deltaMove.y <= 0) 
								deltaMove.y = 0.1f;
							// This exits only the z loop, so x and y keep scanning. Once
							// deltaMove.y is 0.1, later matches cannot change it.
							break;
						}									
					}
				}
			}						
		}
		
	    // The collider returns the move to apply and writes collisionFlags, which the direct path
	    // below and the return value both use.
	    Vector3 finalMove = collider.ClipMove(tr.position, deltaMove, out collisionFlags);

		if (debug){
			Debug.Log(string.Format("final delta {0}", finalMove.ToString("F7") ));
			if (finalMove.magnitude > 10)
				Debug.LogWarning("ouch");
		}
		
		
		if (!Mathf.Approximately(finalMove.sqrMagnitude, 0))
		{
		    // Here the controller does the moving, and the proportional scaling below is skipped.
		    if (controller != null && controller.enabled)
		    {
		        controller.Move(finalMove);
		    }
		    else
		    {
		        // Since it is colides we need to compute base factor how much we travel toward target during collision action
		        // it needs to be changed concern based on main direction of character.
		        if ((collisionFlags & CollisionFlags.CollidedSides) != 0 || ((collisionFlags & CollisionFlags.CollidedAbove) != 0))
		        {
		            // when here, it means the main direction is on Y..
		            if (!Mathf.Approximately(deltaMove.y, 0))
		            {
		                // A requested y of -1 clipped to -0.25 gives 0.25, so x and z shrink to a
		                // quarter of their clipped values.
		                _collisionDT = finalMove.y/deltaMove.y;
		                finalMove.x *= _collisionDT;
		                finalMove.z *= _collisionDT;
		            }
		            else
		            {
		                _collisionDT = 0;
		            }

		        }
		        else if ((collisionFlags & CollisionFlags.CollidedBelow) != 0)
		        {
		            // when here it means main direction is on Z/X depends on where hitting is.
		            if (Mathf.Approximately(((tr.position.z + finalMove.z)%1), 0f))
		            {
		                // Reached when the new z lies on a whole-number boundary, such as 5.0. The
		                // z fraction then scales x and y; otherwise the x fraction below does the
		                // same.
		                if (!Mathf.Approximately(deltaMove.z, 0))
		                {
		                    _collisionDT = finalMove.z/deltaMove.z;
		                    finalMove.x *= _collisionDT;
		                    finalMove.y *= _collisionDT;
		                }
		                else
		                {
		                    _collisionDT = 0;
		                }
		            }
		            else
		            {
		                if (!Mathf.Approximately(deltaMove.x, 0))
		                {
		                    _collisionDT = finalMove.x/deltaMove.x;
		                    finalMove.z *= _collisionDT;
		                    finalMove.y *= _collisionDT;
		                }
		                else
		                {
		                    _collisionDT = 0;
		                }
		            }
		        }

		        tr.position = tr.position + finalMove;
		    }
		    
		}
		
		// Raise touching event	
		if (OnTouching != null){
			// The touch scan covers the clipping box, scaled as it is.
			Vector3 min = tr.position + collider.aabb.min;
			Vector3 max = tr.position + collider.aabb.max;
			// The bounds are taken after the move. A box spanning 2.6 to 3.4 on x covers voxels 2
			// and 3.
			int minx = Mathf.FloorToInt(min.x);
			int miny = Mathf.FloorToInt(min.y);
			int minz = Mathf.FloorToInt(min.z);
			int maxx = Mathf.FloorToInt (max.x);
			int maxy = Mathf.FloorToInt (max.y);
			int maxz = Mathf.FloorToInt (max.z);
			for (int x = minx; x <= maxx; ++x)
				for (int y = miny; y <= maxy; ++y)
					for (int z = minz; z <= maxz; ++z){
						Block block = terrain.world[x, y, z];
						if (block.type.interactive){
							OnTouching(block);		
						}
					}
		}
		
		if (debug)
			Debug.Log ("Ending position " + tr.position.ToString("F7"));
		
		return collisionFlags;
	}
}
