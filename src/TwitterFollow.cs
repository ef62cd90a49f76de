/*
 * Follow only logs the userId; it sends no request.
 */
using UnityEngine;

public class TwitterFollow : MonoBehaviour {
	public string userId;

	public void Follow(){
		Debug.Log("Following user "+userId+" in twitter");
	}
}
