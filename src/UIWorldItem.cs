/*
 * One world row: SetWorld shows the world's name, and a click teleports there by name through the
 * WorldTeleportTool found by tag at start.
 */
using Syravia.Terrain;
using UnityEngine;

public class UIWorldItem : MonoBehaviour {
    public WorldManager.WorldDescription worldDesc;
    public UILabel label;
    public WorldTeleportTool teleportTool;

    void Start() {
        teleportTool = GameObject.FindGameObjectWithTag("WorldTeleportTool").GetComponent<WorldTeleportTool>();
    }
    public void SetWorld(WorldManager.WorldDescription desc) {
        worldDesc = desc;
        label.text = desc.name;
    }

    void OnClick() {
        teleportTool.TeleportTo(worldDesc.name);
    }
}
