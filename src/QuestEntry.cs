using UnityEngine;

/// <summary>
/// One quest in the journal list: its title and the journal lines of the step it is at.
/// </summary>
public class QuestEntry : MonoBehaviour
{
	public UILabel title;
	// "Tween/Contents" of the entry, where the journal lines go.
	public GameObject contents;

	public void ShowQuest(Quest quest)
	{
		title.text = quest.GetTitle();
		quest.CreateInfo(contents);
	}
}
