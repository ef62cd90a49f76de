/*
 * Enables or disables the gift-code label and its button collider once, at Start, according to
 * LDUtil.instance.showCDKey.
 */
using UnityEngine;
public class ShowExchange : MonoBehaviour {
	public UILabel lb;
	public Collider btnCollider;
	void Start () {
		if (LDUtil.instance.showCDKey) {
			lb.enabled = true;
			btnCollider.enabled = true;
		} 
		else 
		{ 
			lb.enabled = false;
			btnCollider.enabled = false;
		}
	}
	void Update () {
		
	}
}
