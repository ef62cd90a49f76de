/*
 * Clamps the character's position every frame while the global world mode is Grove, keeping x and
 * z within -499..499 and y no lower than -190.
 */
using UnityEngine;
using Syravia.Terrain.chunk;

public class AABBCharacterController : TerrainCharacterController
{
	// Update is called once per frame
	void Update () {
	    if (TerrainLoader.GlobalPersistence.Mode == WorldMode.Grove)
	    {

	        var tmp = transform.position;
            if (tmp.x > 499)
                tmp.x = 499;
            if (tmp.z > 499)
                tmp.z = 499;

            if (tmp.x < -499)
                tmp.x = -499;
            if (tmp.z < -499)
                tmp.z = -499;

            if (tmp.y < -190)
                tmp.y = -190;

	        transform.position = tmp;
	    }

	}
}
