/*
 * Unity component holding Inspector-assigned collider and GameObject arrays; Start does nothing.
 */
using UnityEngine;

public class IOSDisappear : MonoBehaviour {
	public Collider[] colliders;
	public GameObject[] gos;
	void Start () {
	
	}

}
