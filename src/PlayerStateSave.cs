using UnityEngine;

/// <summary>
/// Auto save: every saveEvery seconds of play, while autoSave is on, the player's state is saved as
/// the menu's save does it: the player's parts are told to store their data, then the character file
/// is written.
/// </summary>
public class PlayerStateSave : MonoBehaviour
{
	public float saveEvery = 60f;
	public bool autoSave = true;

	private float elapsed;

	void Update ()
	{
		if (!autoSave) {
			elapsed = 0f;
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed >= saveEvery) {
			elapsed = 0f;
			Save();
		}
	}

	private void Save ()
	{
		GameObject player = GameObject.FindWithTag("Player");
		if (player != null) {
			player.BroadcastMessage("SaveCharacterData", SendMessageOptions.DontRequireReceiver);
		}
		CharPrefs.Current().Save();
	}
}
