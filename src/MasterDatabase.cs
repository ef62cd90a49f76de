using System.Collections.Generic;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using UnityEngine;

/// <summary>
/// The root object of a playing scene: it holds the terrain and the mob manager, the timed station
/// outputs, and the pending "finished" notifications of every furnace, cauldron and anvil of the
/// world by location.
/// </summary>
public class MasterDatabase : MonoBehaviour
{
	public static MasterDatabase instance;

	public TerrainLoader terrain;
	public MOBManagement mobManager;
	public CraftingOutputSlotSpeedUp furnaceOutput;
	public CraftingOutputSlotSpeedUp cauldronOutput;

	public static Dictionary<Vector3i, Notify.DelayedMessage> furnaceLocation = new Dictionary<Vector3i, Notify.DelayedMessage>(new Vector3iEqualityComparer());
	public static Dictionary<Vector3i, Notify.DelayedMessage> cauldronLocation = new Dictionary<Vector3i, Notify.DelayedMessage>(new Vector3iEqualityComparer());
	public static Dictionary<Vector3i, Notify.DelayedMessage> anvilLocation = new Dictionary<Vector3i, Notify.DelayedMessage>(new Vector3iEqualityComparer());

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void AddFurnace(Vector3i location, Notify.DelayedMessage message)
	{
		Add(furnaceLocation, location, message);
	}

	public void AddCauldron(Vector3i location, Notify.DelayedMessage message)
	{
		Add(cauldronLocation, location, message);
	}

	public void AddAnvil(Vector3i location, Notify.DelayedMessage message)
	{
		Add(anvilLocation, location, message);
	}

	public void RemoveFurnace(Vector3i location)
	{
		Remove(furnaceLocation, location);
	}

	public void RemoveCauldron(Vector3i location)
	{
		Remove(cauldronLocation, location);
	}

	public void RemoveAnvil(Vector3i location)
	{
		Remove(anvilLocation, location);
	}

	/// <summary>
	/// A station has one pending message; a new one replaces and cancels the old.
	/// </summary>
	static void Add(Dictionary<Vector3i, Notify.DelayedMessage> messages, Vector3i location, Notify.DelayedMessage message)
	{
		Notify.DelayedMessage old;
		if (messages.TryGetValue(location, out old) && old != message)
			Notify.RemoveDelayedNotification(old);
		messages[location] = message;
	}

	/// <summary>
	/// The station stopped or finished while open, so its pending message is cancelled.
	/// </summary>
	static void Remove(Dictionary<Vector3i, Notify.DelayedMessage> messages, Vector3i location)
	{
		Notify.DelayedMessage old;
		if (messages.TryGetValue(location, out old))
		{
			Notify.RemoveDelayedNotification(old);
			messages.Remove(location);
		}
	}

	/// <summary>
	/// Counts the character's kills per mob type, under "Kills &lt;mobID&gt;".
	/// </summary>
	public void OnKilled(byte mobID, InvBaseItem lastHitBy)
	{
		string key = "Kills " + mobID;
		CharPrefs.Current().SetInt(key, CharPrefs.Current().GetInt(key, 0) + 1);
	}
}
