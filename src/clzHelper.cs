/*
 * Debug commands run from the component's context menu in the inspector. They clear saved prefs,
 * worlds or characters, grant invincibility or diamonds, finish a quest, or place and remove a
 * block at position. Awake registers the instance and then destroys the object, so in play mode it
 * is gone after that frame.
 */
using UnityEngine;
using Syravia.Terrain.chunk;
using System.IO;

public class clzHelper : MonoBehaviour {

	private static clzHelper _instance;

	public Vector3 position;

	void Awake ()
	{
		_instance = this;
		Destroy(gameObject);
	}
	
	public static clzHelper Instance
	{
		get
		{
			return _instance;
		}
	}

	[ContextMenu("删除注册表")]
	public void d()
	{
		playerPrefManager.deleteAll ();
	}

	[ContextMenu("删除世界")]
	public void d2()
	{
		string strDir = Path.Combine(Application.persistentDataPath, "worlds");
		DirectoryInfo dir = new DirectoryInfo(strDir); 
		// Deletes the folder recursively, with every saved world in it; a missing folder does
		// nothing.
		if (dir.Exists)
			dir.Delete(true);
	}
	
	[ContextMenu("删除人物")]
	public void d3()
	{
		string strDir = Path.Combine(Application.persistentDataPath, "characters");
		DirectoryInfo dir = new DirectoryInfo(strDir); 
		if (dir.Exists)
			dir.Delete(true);
	}
	
	[ContextMenu("无限能量")]
	public void c1()
	{
		GameObject go = GameObject.Find ("Attributes");
		// Works only in the game scene, where an object named Attributes exists.
		if(go == null)
		{
			Debug.LogError("需要进入游戏场景");
			return;
		}
		CharacterAttributeScaled[] scaleds = go.transform.GetComponentsInChildren<CharacterAttributeScaled> ();
		foreach (CharacterAttributeScaled scaled in scaleds)
		{
			scaled.invincible = true;
		}
	}
	
	[ContextMenu("大量钻石")]
	public void c2()
	{
		DiamondManager.Award (800000);
	}
	
	[ContextMenu("是否暂停")]
	public void p()
	{
		Debug.Log(WindowManager.IsPause);
	}
	
	[ContextMenu("完成任务")]
	public void q()
	{
		QuestManager.instance.currentQuest.AdvanceNext ();
	}
	
	
	[ContextMenu("test_create")]
	public void r1()
	{
		IWorld world = MasterDatabase.instance.terrain.world;
		Block block = new Block (BlockTypes.CoalOre);
		// The coordinates are cast, which truncates toward zero, so position (3.7, -1.2, 5) writes
		// the block at (3, -1, 5).
		world [(int)position.x, (int)position.y, (int)position.z] = block;
	}
	
	[ContextMenu("test_del")]
	public void r2()
	{
		IWorld world = MasterDatabase.instance.terrain.world;
		Block block = new Block (BlockTypes.None);
		world [(int)position.x, (int)position.y, (int)position.z] = block;
	}

	
}
