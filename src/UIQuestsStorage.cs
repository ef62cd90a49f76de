/*
 * Rebuilds the quest list on enable, with one QuestEntry per active quest laid out by the table.
 * It then copies the first entry's title and info text into LDGameState.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Displays a list of all active quests.
/// </summary>

[RequireComponent(typeof(UITable))]
[AddComponentMenu("NGUI/Examples/UI Item Storage")]
public class UIQuestsStorage : MonoBehaviour {

	public QuestEntry template;
	private UITable table ;
	void Awake(){
		table=GetComponent<UITable>();
	}

	void OnEnable(){
		StartCoroutine( ReloadQuests());
        try
        {
            // The coroutine runs up to its first yield before this, so the new entries already
            // exist. A failed lookup throws and is ignored.
            LDGameState.Quest1 = transform.FindChild("QuestEntry(Clone)/Title").GetComponent<UILabel>().text;
            LDGameState.Quest2 = transform.FindChild("QuestEntry(Clone)/Tween/Contents/QuestLabelInfo(Clone)").GetComponent<UILabel>().text;
        }
        catch (Exception)
        {
            
        }
	}

	IEnumerator ReloadQuests(){
		Helper.DestroyChildren(gameObject, false);
		
		if(template != null){
			foreach (var quest in QuestManager.instance.activeQuests) {
				// Create a new icon
				QuestEntry itemIcon = Instantiate(template) as QuestEntry;
				itemIcon.transform.parent = transform;
				itemIcon.transform.localScale = Vector3.one;
				
				// Assign the item
				itemIcon.ShowQuest(quest);
			}
			
			
			if(table != null) table.Reposition();
			// Children are activated only at the end of the frame, after the table has positioned
			// them.
			yield return new WaitForEndOfFrame();
			foreach(Transform trans in transform){
				trans.gameObject.SetActive(true);
			}
		}
	}
}
