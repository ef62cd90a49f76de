/*
 * Hides its own object at Start; ccc advances the current quest and ignores its argument.
 */
using UnityEngine;

public class clzQuestHelper : MonoBehaviour {

	// Use this for initialization
	void Start () {
		this.gameObject.SetActive (false);
	}

	private void ccc(GameObject go)
	{
		QuestManager.instance.currentQuest.AdvanceNext ();
	}

}
