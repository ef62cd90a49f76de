/*
 * Holds only a page id, set in the Inspector; it has no behavior.
 */
using UnityEngine;

public class FacebookLike : MonoBehaviour {
	public string pageId;
}
