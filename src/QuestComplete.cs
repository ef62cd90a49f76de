using UnityEngine;

/// <summary>
/// A quest's requirement that another quest, named by its title, is complete before this one is
/// offered.
/// </summary>
public class QuestComplete
{
	private string title;
	private Quest owner;
	private Quest required;

	public static QuestComplete Create(QuestXml.Complete completeXml, Quest quest)
	{
		QuestComplete complete = new QuestComplete();
		complete.title = completeXml.title;
		complete.owner = quest;
		return complete;
	}

	/// <summary>Finds the required quest; every quest exists by the time dependencies start.</summary>
	public void Start()
	{
		required = QuestManager.instance.FindQuest(title);
		if (required == null)
			Debug.LogWarning("QUEST: " + owner.title + " requires the unknown quest " + title);
	}

	public bool Verify()
	{
		return required != null && required.IsComplete();
	}

	/// <summary>The requirement is met and the quest has started: the HUD tells the player it is there.</summary>
	public void Activate()
	{
		QuestManager.instance.ShowHint(this, T.UI("New quest: {0}", owner.GetTitle()));
	}

	public void OnDestroy()
	{
		QuestManager.instance.ClearHint(this);
		required = null;
	}
}
