using UnityEngine;

/// <summary>
/// The world scene's shared objects for windows that are made on demand: the player's bag.
/// </summary>
public class PlayingMobileSceneObject : MonoBehaviour {
	public InventoryCollector collector;

	static PlayingMobileSceneObject _instance;
	public static PlayingMobileSceneObject Instance { get { return _instance; } }

	void Awake(){
		_instance = this;
	}
}
