/*
 * Each time it is enabled, fills five labels from AccountModel.serverCharacterList, showing a red
 * placeholder for null slots and white names otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class UploadCharacterServerList : MonoBehaviour
{
    public List<UILabel> charactersName = null;

	void OnEnable ()
	{
		for (int i = 0; i < 5; i++) {
			if (AccountModel.GetInstance ().serverCharacterList [i] == null) {
				charactersName [i].text = "[空]";
				charactersName [i].color = Color.red;
			} else {
				charactersName [i].text = AccountModel.GetInstance ().serverCharacterList [i];
				charactersName [i].color = Color.white;
			}
		}
	}
}
