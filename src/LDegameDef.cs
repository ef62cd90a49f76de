/*
 * Fills an about panel with the fixed game details through T.UI, then the version. The egame
 * channel also shows a more-games button and a legal notice. Other channels hide the button, lower
 * Des slightly and append only the version. OnEnable shows the stored account ID or hides its
 * label.
 */
using System;
using System.Text;
using UnityEngine;

public class LDegameDef : MonoBehaviour {
	public UILabel Des;
	public GameObject moreGame;
	public UILabel AccountId;//账号ID
	void Start()
	{
		
		string version= GameCommon.versionName;
		Des.text=
			T.UI("Name of Game：Block Story\nStyle：RPG\nCompany：Cymevel Game\nGM Tele：0535-3941000\n");
		if(GameCommon.curQDType==EQDTYPE.ET_egame)
		{
			moreGame.gameObject.SetActive(true);
			
			Des.text+=(T.UI("Version:")+version+"\n本游戏版权归示例软件公司所有，\n游戏中的文字、图片等内容均为游戏版权\n所有者的个人态度或立场，炫彩互动（中国电信）\n对此不承担任何法律责任。");
			// The button is set up here, so clicking it sends MoreGames to the SDKService object.
			moreGame.GetComponent<UIButtonMessage>().target=SDKService.Instance.gameObject;
			moreGame.GetComponent<UIButtonMessage>().functionName="MoreGames";
		}
		else
		{
			moreGame.gameObject.SetActive(false);
			Des.transform.localPosition=new Vector3(0,-0.5f,0);
			Des.text+=(T.UI("Version:")+version);
		}
	}
	void OnEnable()
	{
		if(PlayerPrefs.GetString("AccountID",string.Empty)!=string.Empty)
		{
			AccountId.gameObject.SetActive(true);
			AccountId.text="尘封号:"+PlayerPrefs.GetString("AccountID",string.Empty);
		}
		else
		{
			AccountId.gameObject.SetActive(false);
		}
	}
}
