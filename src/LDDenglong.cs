using UnityEngine;


public class LDDenglong : MonoBehaviour {

	public GameObject denglong;
	public GameObject[] denglong_clone;
	
	// Use this for initialization
	void Start () {
		// Half the rect width is used, so clones spread across half of the width on each side.
		ScreenWidth = RT.rect.width/2;
		CloneDenglong(3);
	}

	/// <summary>
	/// Places count pairs of clones on both sides of the original. Offset i is ScreenWidth*i/(count+2);
	/// with count 3 and ScreenWidth 400, the offsets are 80, 160 and 240. denglong_clone must hold at
	/// least 2*count entries. Even indices are right-side clones, odd indices are left-side clones.
	/// </summary>
	void CloneDenglong(int count)
	{
		Vector3 posRight = new Vector3(0,0,0);
		Vector3 posLeft = new Vector3(0,0,0);

		for(int i = 1; i <= count; i++)
		{
			posRight = new Vector3(denglong.transform.localPosition.x + ScreenWidth * (i/(float)(count+2)), denglong.transform.localPosition.y, denglong.transform.localPosition.z);
			posLeft = new Vector3(denglong.transform.localPosition.x - ScreenWidth * (i/(float)(count+2)), denglong.transform.localPosition.y, denglong.transform.localPosition.z);

			int idx = i - 1;
			denglong_clone [idx * 2] = Instantiate (denglong, posRight, denglong.transform.rotation) as GameObject;
			denglong_clone [idx * 2 + 1] = Instantiate (denglong, posLeft, denglong.transform.rotation) as GameObject;
			denglong_clone [idx * 2].transform.parent = denglong.transform.parent;
			denglong_clone [idx * 2 + 1].transform.parent = denglong.transform.parent;
			
			denglong_clone [idx * 2].transform.localScale = denglong.transform.localScale;
			denglong_clone [idx * 2 + 1].transform.localScale = denglong.transform.localScale;
			// localPosition is set again after reparenting, because Instantiate treated the
			// position as a world position.
			denglong_clone [idx * 2].transform.localPosition = posRight;
			denglong_clone [idx * 2 + 1].transform.localPosition = posLeft;
		}
	}


	//注意屏幕分辨率的改变
	public RectTransform RT;
	float ScreenWidth;

}
