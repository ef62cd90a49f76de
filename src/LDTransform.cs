/*
 * On each enable, places this object at half of _transform's local position, so (4, -2, 0) becomes
 * (2, -1, 0).
 */
using UnityEngine;

/// <summary>
/// LD transform. 
/// 武侠界面退出按钮的位置
/// 修改位置的一半
/// </summary>
public class LDTransform : MonoBehaviour {
	
	public Transform _transform;

	void OnEnable()
	{
		Vector3 newPos= _transform.localPosition;
		newPos*=0.5f;
		transform.localPosition = newPos;
	}

}
