/*
 * Prices and gates the creation of extra worlds and characters in the menu. BuyWorld or
 * BuyCharacter checks the name and compares the on-disk lists with counters saved through
 * playerPrefManager. If the item is free it is created at once; otherwise cost and buyType are
 * stored, the prompt is filled and the tween goes to costPanel. SpendDiamond then reads those two
 * fields: with enough diamonds it creates the world or profile, otherwise it opens the diamond
 * shop with any first-purchase hint.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using Syravia.Logger;


public class LDUnlock : MonoBehaviour
{
	public UIButtonTween ubt; //新手引导，选择角色
	public UIButtonTween ubtNewGame; //新手引导，进入新的世界
	public UIButtonTween ubtCharactor;
	public GameObject costPanel;  //载入世界的金额框
	public GameObject newGamePanel;  //新的世界面板
	public GameObject newCharacterPanel;  //新的角色面板
	public WorldManager worldManager;   //角色数目
	public UILabel des;                  //描述
	public GameObject inventoryScript;   //钻石
	public GameObject buyDiamondPanel;   //购买钻石
	public MenuActions menuActions; 
	public UILabel errorLabel;    //名字不符label
	public UILabel charNameLable;
	public UILabel uidLable;  //设备号
	public UIButtonTween uitween;

	public int cost;
	private int buyType;

	public static LDUnlock instance;
	public GameObject failurePanel;
	public UILabel AccountID;//账号ID
	
	public UILabel FP_des;
	public UILabel Des;
	void Start(){
		instance = this;
		uidLable.text = "设备号:" + LDUtil.UID;
	}
	void OnEnable()
	{
		// A missing key and an empty string both hide the label, and nothing in this class shows
		// it again.
		if(PlayerPrefs.GetString("AccountID",string.Empty)!=string.Empty)
		{
			AccountID.text="尘封号:"+PlayerPrefs.GetString("AccountID",string.Empty);
		}
		else
		{
			AccountID.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 购买新世界
	/// </summary>
	private void BuyWorld()
	{
		string prompt = string.Empty;
		if(!FilterHelper.Checking(MenuActions.instance.worldName.text,ref prompt))
		{
			Notify.Notification(prompt,Color.red,2);
			Debug.LogError (prompt);
			return;
		}

		uitween.enabled = true;
		uitween.OnClick();
		int worldListNum = worldManager.List().Count;
		// A positive difference means there are more characters than worlds. The counters then
		// reset: WorldNum becomes the character count and CharacterNum restarts at 0.
		int charListNum = CharPrefs.GetCharacters().ToArray().Length - worldManager.List().Count;
		if (charListNum > 0)
		{
			playerPrefManager.saveIntData(PlayerPrefEnums.PlayerPref_CharacterNum, 0);
			playerPrefManager.saveIntData (PlayerPrefEnums.PlayerPref_WorldNum, CharPrefs.GetCharacters().ToArray().Length);		
		}
		
		// If the key was never saved, the current world count is the default. With more than one
		// world the check below then holds and the world is charged.
		int tempWorldNum = playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_WorldNum, worldListNum);

		// A world stays free while at most one exists. For example, three worlds and a stored
		// count of 2 pass the check, and case 2 sets cost to 100; a count of 0 or above 5 costs
		// 1500.
		if (worldListNum > 1 && worldListNum >= tempWorldNum)
		{
			ubt.tweenTarget = costPanel;
			switch (tempWorldNum)
			{
			case 1:
				cost = 50;
				break;
			case 2:
				cost = 100;
				break;
			case 3:
				cost = 200;
				break;	
			case 4:
				cost = 500;
				break;
			case 5:
				cost = 1000;
				break;
			default: 
				cost = 1500;
				break;					
			}
			
			buyType = 0;
			des.text = string.Format(T.translate(SheetTitle.UI,"Whether to {0}unlock the world spend diamonds"),cost)+T.translate(SheetTitle.UI,"World");
			ubt.Play(true);
		}
		else
		{
			cost = 0;
			menuActions.createWorld(cost);
		}
	}
	
	void Update(){
	}
	
	void SpendDiamond()
	{

		// cost and buyType must already be set by BuyWorld or BuyCharacter. buyType 0 means a
		// world; any other value means a character.
		if(!DiamondManager.CanCostDiamond()) return;
	    if (DiamondManager.value >= cost)
		{
			if (buyType == 0)
			{
				menuActions.createWorld(cost);
			}
			else
			{
				CreateProfile(cost);
			}
		}
		else
		{
			MenuBuyDiamond.Instance.Init(cost);
			int FirstPurchaseTime=playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_FirstPurchase,0);
			FP_des.text=string.Empty;
			Des.transform.localPosition=new Vector3(0,7.5f,0);
			if(cost==100)
			{
				// The hint uses the same decimal digit flags as the shop window: the units digit
				// for a cost of 100, the tens digit for 500 to 999, and an odd digit hides it. Any
				// other cost leaves FP_des empty with its active state unchanged.
				if(FirstPurchaseTime%2==0)
				{
					FP_des.gameObject.SetActive(true);
					FP_des.text="首次购买另赠"+100+"钻石";
					Des.transform.localPosition=new Vector3(0,30f,0);
				}
				else
				{
					FP_des.gameObject.SetActive(false);
					Des.transform.localPosition=new Vector3(0,7.5f,0);
					FP_des.text=string.Empty;
				}
			}
	
			if(cost>=500&&cost<1000)
			{
				if((FirstPurchaseTime/10)%2==0)
				{
					FP_des.gameObject.SetActive(true);
					FP_des.text="首次购买另赠"+700+"钻石";
					Des.transform.localPosition=new Vector3(0,30f,0);
				}
				else
				{
					FP_des.gameObject.SetActive(false);
					Des.transform.localPosition=new Vector3(0,7.5f,0);
					FP_des.text=string.Empty;
				}
			}
			// For these channels the hint is always removed, after the checks above.
			if(GameCommon.curQDType==EQDTYPE.ET_migu||GameCommon.curQDType==EQDTYPE.ET_unicom||GameCommon.curQDType==EQDTYPE.ET_MM||
			   GameCommon.curQDType==EQDTYPE.ET_egame||GameCommon.curQDType==EQDTYPE.ET_anzhi||GameCommon.curQDType==EQDTYPE.ET_leshi||GameCommon.curQDType==EQDTYPE.ET_jinli)
			{
				FP_des.gameObject.SetActive(false);
				Des.transform.localPosition=new Vector3(0,7.5f,0);
				FP_des.text=string.Empty;
			}
		}
		
	}
	
	public void CreateProfile(int cost)
	{
		try
		{
			CharPrefs.Create(charNameLable.text);
			PlayerPrefs.SetString("DefaultCharacter", charNameLable.text);
			Debug.Log("Saved default profile with name: " + PlayerPrefs.GetString("DefaultCharacter"));
			
			menuActions.LoadPlayScene();
		}
		catch(Exception ex)
		{
			// A failed create still loads the play scene but returns before the counter, the spend
			// and the analytics, so nothing is charged.
			Debug.LogError(ex); 
			ubtNewGame.Play(true);
			menuActions.LoadPlayScene();
			return;
		}
		// Charging happens only after CharPrefs.Create succeeds; the final PlayerPrefs.Save writes
		// the new counter to disk.
		int charNum = playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_CharacterNum, 0);
		playerPrefManager.saveIntData(PlayerPrefEnums.PlayerPref_CharacterNum, charNum + 1);
		
		DiamondManager.Spend(cost);
		DiamondDataPrefs.GetInstance().useDiamond(cost,DateTime.Now.ToString());
		LDReYun.GameSetEconomy("角色:" +(charNum+1), 1, cost);
		UmengStatistics.BuyOfTotal("角色", 1, cost);
		PlayerPrefs.Save();
	}
	
	private void BuyCharacter()
	{
		string prompt = string.Empty;
		// With an empty name, Checking is skipped and prompt stays empty, so the error label is
		// simply cleared.
		if (string.IsNullOrEmpty(charNameLable.text) || !FilterHelper.Checking(charNameLable.text, ref prompt))
		{      
			errorLabel.text = prompt;
			return;
		}
		
		if (File.Exists(CharPrefs.GetCharPath(charNameLable.text)))
		{
			errorLabel.text = T.UI("Character: [FF0000]{0}[-], already exists!", charNameLable.text);
			return;
		}
		
		int worldListNum = worldManager.List().Count;
		int tempWorldNum = playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_WorldNum, worldListNum);
		
		int charListNum = CharPrefs.GetCharacters().ToArray().Length - worldManager.List().Count;
		if (charListNum > 0)
		{
			playerPrefManager.saveIntData(PlayerPrefEnums.PlayerPref_CharacterNum, 0);
		}
		
		int tempCharNum = playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_CharacterNum, 0);

		// A character is charged when more than one exists and the count reaches WorldNum plus
		// CharacterNum; the price still comes from WorldNum. For example, WorldNum 3, CharacterNum
		// 1, four worlds and four characters give cost 200.
		if (CharPrefs.GetCharacters().ToArray().Length > 1 && 
		    CharPrefs.GetCharacters().ToArray().Length >= tempWorldNum + tempCharNum)
		{
			ubt.tweenTarget = costPanel;
			switch (tempWorldNum)
			{
			case 1:
				cost = 50;
				break;
			case 2:
				cost = 100;
				break;
			case 3:
				cost = 200;
				break;	
			case 4:
				cost = 500;
				break;
			case 5:
				cost = 1000;
				break;
			default: 
				cost = 1500;
				break;					
			}
			
			buyType = 1;
			des.text = string.Format(T.translate(SheetTitle.UI,"Whether to {0}unlock the world spend diamonds"),cost)+T.translate(SheetTitle.UI,"role");
			ubt.Play(true);
			ubtCharactor.Play(true);
		}
		else
		{
			print (newCharacterPanel.gameObject);
			// A free character is made by sending CreateProfile to newCharacterPanel, not by
			// calling the method here.
			newCharacterPanel.SendMessage("CreateProfile");
		}
	}
}
