/*
 * Switches this camera between first- and third-person use and keeps the third-person camera from
 * passing into solid terrain. After enabling, ThroughWall runs every 0.2 seconds, starting 2
 * seconds in, and reads the static First flag. In first person it turns on the overlay cameras and
 * the main camera effect and turns this camera off. In third person it does the reverse and pulls
 * this camera back along local z to just short of the first solid voxel between two marker
 * transforms. Because First is static, every instance shares one view mode.
 */
using UnityEngine;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

public class LDBthirdViewControl : MonoBehaviour
{
	public static LDBthirdViewControl instance;
	
    public Transform rayEnd;
    public Transform rayOrigin;
    private	float								distance;
	Syravia.Terrain.chunk.IWorld				world;
	/// <summary>
	/// Static backing for the first property, shared by all instances.
	/// </summary>
	private static bool First;
	public GameObject playerModel;

    /// <summary>
    ///雷达的摄像机
    /// </summary>
    public GameObject RadarPointsCamera;
    public GameObject HitLableCamera;
    public GameObject VehiclesCamera;
    public GameObject HandToolsCamera;
    public static Transform _this;
    public bool first
    {
        get
        {
            return First;
        }
        set
        {
            First = value;
        }
    }

	void Awake(){
		instance = this;
	}
	
    void Start()
    {
        first = true;
        RadarPointsCamera.SetActive(true);
        HitLableCamera.SetActive(true);
        VehiclesCamera.SetActive(true);
        HandToolsCamera.SetActive(true);
        transform.GetComponent<Camera>().enabled = false;
        _this = transform;
    }

    void OnEnable()
    {
        // OnDisable cancels this repeat, so the check runs only while the component is enabled.
        InvokeRepeating("ThroughWall", 2, .2f);
    }

    void Update()
    {
    }

    void ThroughWall()
    {
        if (first)
        {
            RadarPointsCamera.SetActive(true);
            HitLableCamera.SetActive(true);
            VehiclesCamera.SetActive(true);
            HandToolsCamera.SetActive(true);
            transform.GetComponent<Camera>().enabled = false;
            // In first person this camera is reset onto its parent's origin.
            transform.localPosition = Vector3.zero;
            Camera.main.GetComponent<CameraEffect>().enabled = true;
        }
        else
        {
            Camera.main.GetComponent<CameraEffect>().enabled = false;
            RadarPointsCamera.SetActive(false);
            HitLableCamera.SetActive(false);
            VehiclesCamera.SetActive(false);
            HandToolsCamera.SetActive(false);
            transform.GetComponent<Camera>().enabled = true;
            // Subtracting 1.5 stops short of the hit voxel: a hit 2.5 away gives 1.0, and a hit
            // 1.6 away gives 0.1, which the clamp raises to 0.3. With no hit the 100 result clamps
            // to 4.
            distance = (RayCastForSolid(rayOrigin.position, rayEnd.position) - 1.5f);
            // After clamping to 0.3 to 4, the distance > 4 branch below can never run.
            distance = Mathf.Clamp(distance, .3f, 4f);
			if(distance > 4f){
				transform.localPosition = new Vector3(0, 0, -4f);
			}else{
				transform.localPosition = new Vector3(0, 0, distance * (-1));
			}

        }


    }

	void ChangeView(bool thirdPerson)
	{
		// The flag means first person, so it is the inverse of the argument.
		first = !thirdPerson;
	}
    void OnDisable()
    {
        CancelInvoke();
    }
	
    /// <summary>
    /// Steps through voxels along the ray and measures from start to each voxel's centre
    /// (coordinate plus 0.5). Squared distances are compared with the squared ray length, so no
    /// square root is taken until a solid voxel is found. The method returns 100 for a voxel beyond
    /// the ray's end or when no solid voxel is met.
    /// </summary>
    public float RayCastForSolid(Vector3 start, Vector3 end)
    {
        Vector3 ray = end - start;
        float rayLength2 = ray.sqrMagnitude;

        foreach (RayTracer.Hit hit in RayTracer.trace(start, ray))
        {
            double dx = hit.x + .5 - start.x;
            double dy = hit.y + .5 - start.y;
            double dz = hit.z + .5 - start.z;
            double dist2 = dx * dx + dy * dy + dz * dz;
            if (dist2 > rayLength2)
                return 100;

			if(world == null){
				// The world is fetched on the first traced voxel and reused afterward.
				world = MasterDatabase.instance.terrain.world;
			}
            if (world[hit.x, hit.y, hit.z].IsSolid)
                return Mathf.Sqrt((float)dist2);
        }

        return 100;
    }

}
