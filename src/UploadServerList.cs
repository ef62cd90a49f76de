/*
 * Each time it is enabled, fills five labels from AccountModel.serverWorldList, red placeholder
 * for null entries, white names otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class UploadServerList : MonoBehaviour
{
	public List<UILabel> worldsName = null;

	void OnEnable ()
	{
		for (int i = 0; i < 5; i++) {
			if (AccountModel.GetInstance ().serverWorldList [i] == null) {
				worldsName [i].text = "[空]";
				worldsName [i].color = Color.red;
			} else {
				worldsName [i].text = AccountModel.GetInstance ().serverWorldList [i];
				worldsName [i].color = Color.white;
			}
		}
	}
}
