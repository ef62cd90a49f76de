using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Loads the quests of Resources/Quests.xml for the current character, keeps the journal (the
/// active quests) and runs the quest window: the quest it shows, its answer buttons and journal
/// lines, and the HUD line of the step being followed. Quests run their coroutines here.
/// </summary>
public class QuestManager : MonoBehaviour
{
	public static QuestManager instance;

	// The quest whose end finishes the new player's guidance.
	private const string NewPlayerQuestTitle = "Dragon Master";

	// Parts of the quest window.
	public UILabel questTitle;
	public UILabel questText;
	public GameObject options;
	// An answer button; a UILabel on it or under it takes the answer's text.
	public GameObject optionTemplate;
	public GameObject infos;
	// A journal line, named "QuestLabelInfo" as the journal looks its copies up.
	public UILabel infoTemplate;
	// HUD line.
	public UILabel hint;

	public List<Quest> quests = new List<Quest>();
	public List<Quest> activeQuests = new List<Quest>();
	// The quest shown in the window.
	public Quest currentQuest;
	// True while the window does not show currentQuest, so a step reached then is not drawn there.
	public bool closeWindow = true;
	// True once the new player's guidance quests are over.
	public bool newPlayerQuest;

	// What the window shows for the current step, removed before the next is shown.
	private List<GameObject> prefabs = new List<GameObject>();
	private Dictionary<GameObject, string> optionTargets = new Dictionary<GameObject, string>();
	private object hintOwner;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		foreach (QuestXml questXml in Load())
			quests.Add(new Quest(questXml));
		Quest guide = FindQuest(NewPlayerQuestTitle);
		newPlayerQuest = guide != null && guide.IsComplete();
	}

	void Update()
	{
		// The window may also be closed by the game's own close button.
		if (!closeWindow && !WindowOpen()) {
			closeWindow = true;
			ClearPrefabs();
		}
	}

	void OnDestroy()
	{
		foreach (Quest quest in quests)
			quest.OnDestroy();
		if (instance == this)
			instance = null;
	}

	private static QuestXml[] Load()
	{
		TextAsset asset = Resources.Load<TextAsset>("Quests");
		XmlSerializer deserializer = new XmlSerializer(typeof(QuestXml[]), new XmlRootAttribute("quests"));
		XmlReaderSettings settings = new XmlReaderSettings();
		// As for recipes: no external entities or DTDs are fetched.
		settings.XmlResolver = null;
		using (XmlReader reader = XmlReader.Create(new StringReader(asset.text), settings)) {
			return (QuestXml[])deserializer.Deserialize(reader);
		}
	}

	public Quest FindQuest(string title)
	{
		foreach (Quest quest in quests) {
			if (quest.title == title)
				return quest;
		}
		return null;
	}

	/// <summary>The quest joins the journal, and its progress is saved from now on.</summary>
	public void AddActiveQuest(Quest quest)
	{
		if (!activeQuests.Contains(quest))
			activeQuests.Add(quest);
		quest.saveProgress = true;
	}

	public void CompleteQuest(Quest quest)
	{
		quest.Complete();
		activeQuests.Remove(quest);
		if (quest.title == NewPlayerQuestTitle)
			newPlayerQuest = true;
		// Quests waiting for this one may start now.
		CheckAvailable();
	}

	public void CheckAvailable()
	{
		foreach (Quest quest in quests)
			quest.CheckAvailable();
	}

	public bool WindowOpen()
	{
		return Inventory.Instance != null && Inventory.Instance.questGameObject.activeInHierarchy;
	}

	/// <summary>
	/// The quests button: opens the window on the quest last moved on, or else the first one of the
	/// journal, or else the first one offered and not yet taken on.
	/// </summary>
	public void OnQuestButton()
	{
		Inventory.Instance.ShowQuestPanel();
		Quest quest = Quest.curQuest;
		if (quest == null || !quests.Contains(quest) || !quest.isActive || quest.IsComplete())
			quest = activeQuests.Count > 0 ? activeQuests[0] : FirstOffered();
		ClearPrefabs();
		currentQuest = quest;
		closeWindow = false;
		if (quest != null) {
			quest.Activate();
		} else {
			questTitle.text = "";
			questText.text = T.UI("No quests");
		}
	}

	private Quest FirstOffered()
	{
		foreach (Quest quest in quests) {
			if (quest.isActive && !quest.IsComplete())
				return quest;
		}
		return null;
	}

	public void ClosePanel()
	{
		closeWindow = true;
		ClearPrefabs();
		Inventory.Instance.GameMode();
	}

	public void ClearPrefabs()
	{
		foreach (GameObject go in prefabs) {
			if (go != null)
				Destroy(go);
		}
		prefabs.Clear();
		optionTargets.Clear();
	}

	/// <summary>An answer button in the window that moves the shown quest to the step to.</summary>
	public void AddOption(string text, string to)
	{
		GameObject button = (GameObject)Instantiate(optionTemplate);
		button.name = "Option" + (optionTargets.Count + 1);
		button.transform.parent = options.transform;
		button.transform.localScale = Vector3.one;
		button.SetActive(true);
		button.GetComponentInChildren<UILabel>().text = text;
		UIButtonMessage message = button.GetComponent<UIButtonMessage>();
		if (message == null)
			message = button.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.functionName = "OnOption";
		optionTargets[button] = to;
		prefabs.Add(button);
		options.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
	}

	void OnOption(GameObject button)
	{
		string to;
		if (currentQuest != null && optionTargets.TryGetValue(button, out to))
			currentQuest.Advance(to);
	}

	/// <summary>A journal line under parent, or in the window when parent is null.</summary>
	public void AddInfo(GameObject parent, string text)
	{
		bool inWindow = parent == null;
		if (inWindow)
			parent = infos;
		UILabel line = (UILabel)Instantiate(infoTemplate);
		line.transform.parent = parent.transform;
		line.transform.localScale = Vector3.one;
		line.gameObject.SetActive(true);
		line.text = text;
		if (inWindow)
			prefabs.Add(line.gameObject);
		parent.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
	}

	public void ShowHint(object owner, string text)
	{
		hintOwner = owner;
		if (hint != null)
			hint.text = text;
	}

	/// <summary>Clears the HUD line if owner put it there.</summary>
	public void ClearHint(object owner)
	{
		if (hintOwner != owner)
			return;
		hintOwner = null;
		if (hint != null)
			hint.text = "";
	}
}
