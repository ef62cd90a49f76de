using UnityEngine;

/// <summary>
/// Takes the player to another of the saved worlds, on the object tagged "WorldTeleportTool":
/// the character and the world in play are saved and the play scene loads the chosen world.
/// </summary>
public class WorldTeleportTool : MonoBehaviour
{
    public void TeleportTo(string worldName)
    {
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
            player.BroadcastMessage("SaveCharacterData", SendMessageOptions.DontRequireReceiver);
        CharPrefs.Current().Save();
        PlayerPrefs.SetString(LDGameState.KEY_DEFAULT_WORLD, worldName);
        PlayerPrefs.Save();
        TerrainLoader.GlobalPersistence = GameObject.FindGameObjectWithTag(LDGameState.TAG_TERRAIN).GetComponent<JsonWorldManager>().Load(worldName);
        Application.LoadLevel(LDGameState.LEVEL_PLAYING_MOBILE);
    }
}
