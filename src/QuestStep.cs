using System.Collections;
using UnityEngine;

/// <summary>
/// One step of a quest: what the npc says, the journal lines, the answers in the quest window, and
/// the goals that move the quest on to the next step by themselves.
/// </summary>
public class QuestStep
{
	public string id;
	// False when the step is resumed from a save: the npc's words were heard already.
	public bool showIntro = true;

	private QuestXml.Step xml;
	private Quest quest;
	// Each Start watches the goals under a new number, so an older watch knows to stop.
	private int watch;

	public QuestStep(QuestXml.Step stepXml, Quest quest)
	{
		this.xml = stepXml;
		this.quest = quest;
		this.id = stepXml.id;
	}

	/// <summary>The "#end" step a quest gets when its file has none: nothing to say, nothing to do.</summary>
	public static QuestStep CreateEnd(Quest quest)
	{
		QuestXml.Step end = new QuestXml.Step();
		end.id = "#end";
		return new QuestStep(end, quest);
	}

	public void Start()
	{
		QuestManager qm = QuestManager.instance;
		// Leaving "#start" means the player took the quest on: a journal quest joins the journal
		// then, and from then on every step reached is saved.
		if (id != "#start") {
			if (!quest.saveProgress)
				qm.AddActiveQuest(quest);
			quest.Save();
		}
		watch++;
		if (!string.IsNullOrEmpty(xml.next))
			qm.StartCoroutine(WatchGoals(watch));
	}

	private IEnumerator WatchGoals(int run)
	{
		while (true) {
			// Goals are looked at twice a second rather than every frame.
			yield return new WaitForSeconds(0.5f);
			if (run != watch || !quest.isActive || quest.StepID != id)
				yield break;
			if (Verify()) {
				watch++;
				quest.Advance(xml.next);
				yield break;
			}
		}
	}

	/// <summary>True when every goal of the step is met; a step without goals is met at once.</summary>
	public bool Verify()
	{
		if (xml.have != null) {
			foreach (QuestXml.Have have in xml.have) {
				if (CountItem(have.item) < have.count)
					return false;
			}
		}
		if (xml.reach != null) {
			GameObject player = GameObject.FindWithTag("Player");
			if (player == null)
				return false;
			foreach (QuestXml.Reach reach in xml.reach) {
				if (Vector3.Distance(player.transform.position, new Vector3(reach.x, reach.y, reach.z)) > reach.radius)
					return false;
			}
		}
		return true;
	}

	private static int CountItem(string itemName)
	{
		GameObject inventory = GameObject.FindGameObjectWithTag("Inventory");
		if (inventory == null)
			return 0;
		int count = 0;
		foreach (ItemStorage storage in inventory.GetComponent<InventoryCollector>().storage) {
			foreach (ItemSlot slot in storage) {
				if (slot.item != null && slot.item.name == itemName)
					count += slot.item.count;
			}
		}
		return count;
	}

	/// <summary>Shows the step in the quest window: the npc's words, the journal lines and the answers.</summary>
	public void Activate()
	{
		QuestManager qm = QuestManager.instance;
		qm.questTitle.text = quest.GetTitle();
		qm.questText.text = showIntro && xml.intro != null ? Text(xml.intro) : "";
		CreateInfo(null);
		if (xml.options != null) {
			foreach (QuestXml.Option option in xml.options)
				qm.AddOption(Text(option.text), option.to);
		}
		// The HUD keeps telling what to do once the window is closed.
		ShowPersists();
	}

	/// <summary>The journal lines of the step under parent; with no parent, in the quest window.</summary>
	public void CreateInfo(GameObject parent)
	{
		if (xml.info == null)
			return;
		foreach (string line in xml.info)
			QuestManager.instance.AddInfo(parent, Text(line));
	}

	/// <summary>Puts the step's first journal line on the HUD while the step lasts.</summary>
	public void ShowPersists()
	{
		if (xml.info != null && xml.info.Length > 0)
			QuestManager.instance.ShowHint(this, quest.GetTitle() + ": " + Text(xml.info[0]));
	}

	public void ClearPersist()
	{
		QuestManager.instance.ClearHint(this);
	}

	public void Restart()
	{
		showIntro = true;
		watch++;
		ClearPersist();
	}

	public void OnDestroy()
	{
		watch++;
		ClearPersist();
	}

	// Step texts are translated in the npc's sheet, as the quest title is.
	private string Text(string key)
	{
		return T.translate(Helper.ParseEnum<SheetTitle>(quest.npc), key);
	}
}
