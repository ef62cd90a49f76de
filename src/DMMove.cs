using UnityEngine;

public class DMMove : MonoBehaviour {
	public float speed ;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Check ();
	}
	private void Check(){
		// A new random speed every frame makes motion jitter between 0.3 and 1 units per second.
		speed = Random.Range(0.3f,1f);
		transform.Translate(new Vector3(-speed * Time.deltaTime,0,0));
		// Removed once past x=-1000, so danmu objects do not accumulate.
		if(transform.localPosition.x < -1000){
			Destroy(gameObject);
		}
	}
}
