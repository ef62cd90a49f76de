using System;
using System.ComponentModel;
using System.Xml.Serialization;

/// <summary>
/// One quest as written in Resources/Quests.xml. The flags daily and nojournal are empty elements:
/// present means set.
/// </summary>
[XmlType("quest")]
[Serializable]
public class QuestXml
{
	[XmlAttribute]
	public string npc;
	[XmlAttribute]
	public string title;
	// Present: the quest runs again each day.
	[XmlElement("daily")]
	public string daily;
	// Present: the quest is not listed in the journal.
	[XmlElement("nojournal")]
	public string nojournal;
	// Quests that must be complete before this one is offered.
	[XmlElement("complete")]
	public Complete[] completes;
	[XmlElement("step")]
	public Step[] steps;

	[Serializable]
	public class Complete
	{
		[XmlAttribute]
		public string title;
	}

	/// <summary>
	/// A step: what the npc says (intro), the journal lines (info), the answers the player may pick
	/// in the quest window (option), and the goals (have, reach) that move the quest on to next once
	/// all of them are met. A step with next and no goals moves on by itself.
	/// </summary>
	[Serializable]
	public class Step
	{
		[XmlAttribute]
		public string id;
		[XmlAttribute]
		public string next;
		[XmlElement("intro")]
		public string intro;
		[XmlElement("info")]
		public string[] info;
		[XmlElement("option")]
		public Option[] options;
		[XmlElement("have")]
		public Have[] have;
		[XmlElement("reach")]
		public Reach[] reach;

		public void Create(Quest q)
		{
			q.CreateStep(this);
		}
	}

	/// <summary>An answer button: its text, and the step it leads to ("#close" closes the window).</summary>
	[Serializable]
	public class Option
	{
		[XmlAttribute]
		public string to;
		[XmlText]
		public string text;
	}

	/// <summary>Goal: at least count of the item in the player's storages.</summary>
	[Serializable]
	public class Have
	{
		[XmlAttribute]
		public string item;
		[DefaultValue(1)]
		[XmlAttribute]
		public int count = 1;
	}

	/// <summary>Goal: the player within radius of the point.</summary>
	[Serializable]
	public class Reach
	{
		[XmlAttribute]
		public float x;
		[XmlAttribute]
		public float y;
		[XmlAttribute]
		public float z;
		[DefaultValue(2f)]
		[XmlAttribute]
		public float radius = 2f;
	}
}
