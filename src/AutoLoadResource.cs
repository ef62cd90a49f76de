/*
 * Loads a prefab from Resources each time the object is enabled and attaches the copy as a child,
 * keeping the prefab's own local position, rotation and scale. It then notifies listeners and
 * adjusts how the held item sits. The load path is built from the ResourceType value and the
 * GameObject's name, so renaming the object changes what gets loaded. The instance is destroyed on
 * disable, on destroy and before each reload, so a reload replaces the previous copy rather than
 * adding another. ThirdViewAdj reads and writes the shared LDBthirdViewControl.instance.first
 * flag. Depending on that flag, it either moves this object's parent under a tagged pivot with
 * per-name offsets or returns it under the main camera's HandTools child.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoLoadResource : MonoBehaviour
{
    /// <summary>
    /// Each member's name, through ToString, becomes the first folder of the load path, so member
    /// names must match subfolders of a Resources folder.
    /// </summary>
    public enum ResourceType : byte
    {
        ToolsPrefab,
        Vehicles,
        PetPrefabs
    }

    /// <summary>
    /// Selects the Resources subfolder to load from; a change takes effect on the next enable, when
    /// Load runs again.
    /// </summary>
    public ResourceType            type;
    /// <summary>
    /// Raised with no arguments after the loaded child has been parented and before ThirdViewAdj
    /// runs, so subscribers see the child before any repositioning.
    /// </summary>
    public event Action            OnResourceLoaded;
    /// <summary>
    /// Written by the name switch in ThirdViewAdj: true sends the parent under the LeftPivot-tagged
    /// object, false under RightPivot.
    /// </summary>
    private bool                   left;

    /// <summary>
    /// Null until the first load finishes; after OnDisable the field still refers to the destroyed
    /// copy because it is never cleared.
    /// </summary>
    public GameObject              child { get { return _child; } }
    private GameObject             _child;

    /// <summary>
    /// Starts a fresh asynchronous load on every enable, since disabling destroyed the previous
    /// instance.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(Load());
    }

    /// <summary>
    /// Called at the end of Load. When the shared first flag is false, the object's name selects a
    /// hand and a local offset. Names without an offset, and any unknown name, set the flag to true
    /// and return without moving anything. Because the flag lives on a shared instance, this also
    /// sends every later call, from any object, into the else branch until something else sets it
    /// back to false.
    /// </summary>
    void ThirdViewAdj()
    {
        try
        {
            if (!LDBthirdViewControl.instance.first)
            {
                Vector3 pos = Vector3.zero;
                Vector3 rot = Vector3.zero;

                switch (transform.name)
                {
                    case "Hammer":
                        left = false;
                        pos = new Vector3(0.194f, -0.081f, 0.048f);
                        rot = new Vector3(25.5f, 322f, 6.98f);
                        break;
                    case "Pickaxe":
                        left = false;
                        pos = new Vector3(0.157f, -0.137f, 0.030f);
                        rot = new Vector3(14.92f, 323f, 353f);
                        break;
                    case "Axe":
                        left = false;
                        pos = new Vector3(0.196f, -0.086f, 0.035f);
                        rot = new Vector3(19.87f, 327.75f, 348f);
                        break;
                    case "Shovel":
                    case "IronShovel":
                        left = false;
                        pos = new Vector3(0.153f, -0.108f, 0.121f);
                        rot = new Vector3(357.98f, 348.76f, 1.97f);
                        break;
                    case "IronPickAxe":
                        left = false;
                        pos = new Vector3(0.214f, -0.039f, 0.022f);
                        rot = new Vector3(11.828f, 348.76f, 332.11f);
                        break;
                    case "GoblinPickAxe":
                        left = false;
                        pos = new Vector3(0.215f, -0.033f, 0.004f);
                        rot = new Vector3(27.5f, 350.76f, 337.41f);
                        break;
                    case "Sword":
                        left = false;
                        pos = new Vector3(0.053f, -0.092f, 0.069f);
                        rot = new Vector3(24.69f, 7.75f, 31.75f);
                        break;
                    case "HuntingKnife":
                        left = false;
                        pos = new Vector3(0.098f, -0.068f, 0.054f);
                        rot = new Vector3(0, 0, 0);
                        break;
                    case "GreatSword":
                        left = false;
                        pos = new Vector3(0.029f, -0.095f, 0.092f);
                        rot = new Vector3(38.26f, 5.78f, 27.94f);
                        break;
                    case "EpicSword":
                        left = false;
                        pos = new Vector3(0.051f, -0.092f, 0.100f);
                        rot = new Vector3(47f, 3.65f, 23.05f);
                        break;
                    case "CrystalSword":
                        left = false;
                        pos = new Vector3(0.074f, -0.095f, 0.059f);
                        rot = new Vector3(32.24f, 3.12f, 21.91f);
                        break;
                    case "LongSword":
                        left = false;
                        pos = new Vector3(0.069f, -0.111f, 0.051f);
                        rot = new Vector3(14.79f, 2.86f, 18.59f);
                        break;
                    case "AngelicSwordL":
                        left = true;
                        pos = new Vector3(0.112f, -0.071f, 0.092f);
                        rot = new Vector3(30.87f, 42.24f, 14f);
                        break;
                    case "AngelicSwordR":
                        left = false;
                        pos = new Vector3(0.084f, -0.058f, 0.039f);
                        rot = new Vector3(12.81f, 1.78f, 13.4f);
                        break;
                    case "ShortSword":
                        left = false;
                        pos = new Vector3(0.093f, -0.070f, 0.052f);
                        rot = new Vector3(0, 0, 0);
                        break;
                    case "BattleAxe":
                    case "IceAxe":
                    case "FireAxe":
                    case "DarkAxe":
                        left = false;
                        pos = new Vector3(0.205f, -0.034f, 0.204f);
                        rot = new Vector3(288.12f, 143.66f, 357.28f);
                        break;
                    case "HandTorch":
                        left = true;
                        pos = new Vector3(0.166f, -0.024f, 0.045f);
                        rot = new Vector3(0, 0, 0);  
                        break;
                    case "SafeBox":
                        left = false;
                        pos = new Vector3(0.179f, -0.260f, 0.089f);
                        rot = new Vector3(354f, 322f, 9.82f);
                        break;
                    case "Bucket":
                        left = false;
                        pos = new Vector3(0.209f, -0.087f, 0.025f);
                        rot = new Vector3(0, 0, 0);
                        break;
                    case "Hoe":
                        left = false;
                        pos = new Vector3(0.222f, -0.070f, 0.021f);
                        rot = new Vector3(3.314f, 317f, 347f);
                        break;
                    case "Teleport":
                        left = false;
                        pos = new Vector3(0.187f, 0.011f, 0.093f);
                        rot = new Vector3(41.92f, 336.23f, 15.76f);
                        break;
                    case "FireStaff":
                        left = false;
                        pos = new Vector3(0.168f, -0.051f, 0.043f);
                        rot = new Vector3(15.18f, 1.7f, 1.2f);
                        break;
                    case "SpikesStaff":
                        left = false;
                        pos = new Vector3(0.205f, -0.051f, 0.043f);
                        rot = new Vector3(15.18f, 1.7f, 1.2f);
                        break;
                    case "TentacleStaff":
                        left = false;
                        pos = new Vector3(0.191f, -0.051f, 0.043f);
                        rot = new Vector3(15.18f, 1.7f, 1.2f);
                        break;
                    case "DarkStaff":
                        left = false;
                        pos = new Vector3(0.191f, -0.098f, 0.029f);
                        rot = new Vector3(15.18f, 1.7f, 1.2f);
                        break;
                    case "LifeStaff":
                        left = false;
                        pos = new Vector3(0.191f, -0.054f, 0.029f);
                        rot = new Vector3(15.18f, 1.7f, 1.2f);
                        break;
                    case "Trident":
                        left = false;
                        pos = new Vector3(0.217f, 0.055f, 0.064f);
                        rot = new Vector3(10.18f, 1.45f, 20.84f);
                        break;
                    case "SoulCatcher":
                        left = false;
                        pos = new Vector3(0.209f, -0.140f, 0.010f);
                        rot = new Vector3(44.47f, 19.16f, 29.39f);
                        break;
                    case "MagicOrb":
                        left = false;
                        pos = new Vector3(0.167f, -0.189f, 0.072f);
                        rot = new Vector3(0, 0, 0);
                        break;
                    case "MechSummoner":
                        left = false;
                        pos = new Vector3(0.316f, -0.357f, -0.546f);
                        rot = new Vector3(0, 323.74f, 2.12f);
                        break;
                    case "CatSummoner":
                        left = false;
                        pos = new Vector3(0.168f, -0.110f, -0.664f);
                        rot = new Vector3(0.75f, 333.24f, 1.49f);
                        break;
                    case "DogSummoner":
                        left = false;
                        pos = new Vector3(0.172f, -0.234f, -0.664f);
                        rot = new Vector3(0.75f, 333.24f, 1.49f);
                        break;
                    case "SpiderSummoner":
                        left = false;
                        pos = new Vector3(0.170f, -0.160f, -0.660f);
                        rot = new Vector3(0.75f, 333.240f, 1.49f);
                        break;
                    case "AlienDogSummoner":
                    case "DragonSummoner":
                        left = false;
                        pos = new Vector3(0.128f, -0.377f, -0.565f);
                        rot = new Vector3(332.7f, 332.24f, 1.67f);
                        break;
                    case "SnowmanSummoner":
                        left = false;
                        pos = new Vector3(-0.387f, -0.228f, 0.125f);
                        rot = new Vector3(358.7f, 63.24f, 332.76f);
                        break;
                    case "Candle":
                        left = false;
                        pos = new Vector3(0.158f, -0.214f, 0);
                        rot = new Vector3(7.25f, 355.19f, 355.35f);
                        break;
                    case "Chair":
                    case "Table":
                    case "Ladder":
                    case "Door":
                    case "TrapDoor":
                    case "Stair":
                    case "BirchStair":
                    case "PalmStair":
                    case "BrickStair":
                    case "OldStoneStair":
                    case "Fence":
                    case "BirchFence":
                    case "OldStoneFence":
                    case "PalmFence":
                    case "FenceGate":
                    case "MetalFenceGate":
                    case "StoneFence":
                    case "StoneStair":
                        left = false;
                        pos = new Vector3(0.222f, -0.196f, 0);
                        rot = new Vector3(0, 0, 0);
                        break;
                    case "ChristmasTree":
                        left = false;
                        pos = new Vector3(0.189f, -0.099f, 0);
                        rot = new Vector3(0, 0, 0);
                        break;
                    case "AppleTreePlant":
                    case "BaobabTreePlant":
                    case "BirchPlant":
                    case "CactusPlant":
                    case "JungleBushPlant":
                    case "JungleTreePlant":
                    case "OakTreePlant":
                    case "PalmTreePlant":
                    case "PineTreePlant":
                    case "PoplarTreePlant":
                    case "SpruceTreePlant":
                    case "Whead":
                    case "Rose":
                    case "RoseBush":
                    case "AcaciaPlant":
                        left = false;
                        pos = new Vector3(0.225f, -0.231f, 0.014f);
                        rot = new Vector3(0, 0, 0);
                        break;
                    case "SandClock":
                    case "Saddle":
                    case "Bow":
                    case "Gun":
                    case "DiverSuit":
                    case "JetPack":
                    case "ElevatorSummoner":
                        // These listed names end exactly like the default case; listing them
                        // separately changes nothing in the outcome.
                        LDBthirdViewControl.instance.first = true;
                        return;
                    default:
                        LDBthirdViewControl.instance.first = true;
                        return;
                }
                // Reached only for names that set an offset. HandTools stays disabled while the
                // item sits at a pivot and is re-enabled only in the else branch.
                GetComponent<HandTools>().enabled = false;
                // Reparents this object's parent, not this object, so the loaded child and this
                // transform move together under the pivot.
                if (!left)
                    transform.parent.parent = GameObject.FindGameObjectWithTag("RightPivot").transform;
                else
                    transform.parent.parent = GameObject.FindGameObjectWithTag("LeftPivot").transform;
                // Assigning a parent keeps the world pose, so the local values are overwritten
                // afterwards with the per-item offset relative to the pivot. For example, an
                // object named Hammer ends up at (0.194, -0.081, 0.048) under RightPivot, because
                // left is false for it.
                transform.parent.localPosition = pos;
                transform.parent.localEulerAngles = rot;
            }
            else
            {
                // Taken when the flag is already true: the parent goes back under the main
                // camera's child named HandTools, and the HandTools component resumes.
                transform.parent.parent = Camera.main.transform.FindChild("HandTools");
                GetComponent<HandTools>().enabled = true;
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Coroutine that builds the path, waits for the asynchronous request, instantiates the asset,
    /// parents it, then fires OnResourceLoaded and calls ThirdViewAdj, in that order.
    /// </summary>
    private IEnumerator Load()
    {
        // Clears any copy left from an earlier load so that two children never coexist after a
        // reload.
        if (_child != null)
            Destroy(_child);
        // Reuses one builder by truncating it instead of allocating a new one per load; for
        // example, type Vehicles on an object named Boat gives the path "Vehicles/Boat".
        resourceName.Length = 0;
        resourceName.Append(type.ToString());
        resourceName.Append("/");
        resourceName.Append(gameObject.name);
        ResourceRequest res = Resources.LoadAsync(resourceName.ToString());
        // Yielding the request suspends the coroutine until the asset has finished loading,
        // possibly several frames later.
        yield return res;
        _child = Instantiate(res.asset) as GameObject;
        // The prefab's local values are captured before parenting because setting parent preserves
        // the world pose and would rewrite them. Restoring them afterwards makes the prefab's
        // authored offset, rotation and scale apply relative to this object.
        Vector3 pos = _child.transform.localPosition;
		Quaternion rot = _child.transform.localRotation;
        Vector3 scl = _child.transform.localScale;
        _child.transform.parent = transform;
        _child.transform.localPosition = pos;
		_child.transform.localRotation = rot;
        _child.transform.localScale = scl;

        if (OnResourceLoaded != null)
            OnResourceLoaded();
        // Runs after listeners have been notified, so any repositioning happens last.
        ThirdViewAdj();
    }

    /// <summary>
    /// Destroys the loaded copy so a disabled object holds none; the next OnEnable loads a new one.
    /// </summary>
    private void OnDisable()
    {
        if (_child != null)
            Destroy(_child);
    }

    /// <summary>
    /// Repeats the cleanup on destruction so the loaded instance does not outlive this component.
    /// </summary>
    void OnDestroy()
    {
        if (_child != null)
            Destroy(_child);
    }

	private static Dictionary<string, int> tu;
    /// <summary>
    /// Shared by every path build in Load; the initial 64-character capacity grows if a longer path
    /// is needed.
    /// </summary>
    private StringBuilder resourceName = new StringBuilder(64);
}
