/*
 * Runs a two-tab diamond shop: it switches between the net and message item groups, sets their
 * checkboxes and marks first-purchase bonuses. IsNetWindow remembers the last tab, so OnEnable
 * reopens it through Refresh. Awake runs before that first OnEnable, so its channel checks choose
 * the starting tab. The listed channels lock both tab options and start on the message tab.
 */
using UnityEngine;

public class LDPurchaseDiamondsWindow : MonoBehaviour {

	public GameObject netItems;
	public GameObject messageItems;
	public GameObject[] FirstPurchase_Sprite;
	public GameObject[] FirstPurchase_Des;

    public Transform[] netItems_Ttansf;
	public Transform[] messageItems_Ttansf;
	bool IsNetWindow=true;
	public GameObject Option_net;
	public GameObject Option_message;
	void Awake()
	{
		showNetWindow();
		// HideOptionPay disables both option colliders, so the player can no longer switch tabs;
		// only the captions differ.
		if(GameCommon.quDaoID==PackageType.QD)
		{
			HideOptionPay(Option_net,"游戏商城");
			HideOptionPay(Option_message,string.Empty);
		}
		if(GameCommon.curQDType==EQDTYPE.ET_migu||
			GameCommon.curQDType==EQDTYPE.ET_unicom||
			GameCommon.curQDType==EQDTYPE.ET_MM||
			GameCommon.curQDType==EQDTYPE.ET_egame||
			GameCommon.curQDType==EQDTYPE.ET_anzhi||
			GameCommon.curQDType==EQDTYPE.ET_leshi||
			GameCommon.curQDType==EQDTYPE.ET_jinli)
		{
			HideOptionPay(Option_net,string.Empty);
			HideOptionPay(Option_message,"游戏商城");
			showMessageWindow();
		}
	}
	// Use this for initialization
	void Start () {
		// For this package the net items move onto the message items' slots and items 1 and 2 are
		// hidden. Indices 0 to 5 of netItems_Ttansf and 0 to 3 of messageItems_Ttansf must exist.
		if(GameCommon.quDaoID==PackageType.ThreeNet)
		{
			netItems_Ttansf[0].transform.localPosition=messageItems_Ttansf[0].transform.localPosition;
			netItems_Ttansf[3].transform.localPosition=messageItems_Ttansf[1].transform.localPosition;
			netItems_Ttansf[4].transform.localPosition=messageItems_Ttansf[2].transform.localPosition;
			netItems_Ttansf[5].transform.localPosition=messageItems_Ttansf[3].transform.localPosition;
			netItems.transform.localPosition=new Vector3(-302,208,0);
			
			netItems_Ttansf[1].gameObject.SetActive(false);
			netItems_Ttansf[2].gameObject.SetActive(false);
		}
	}
	void OnEnable()
	{
		Refresh();
	}
	public void Refresh()
	{
		if(IsNetWindow)
		{
			showNetWindow();
		}
		else
		{
			showMessageWindow();
		}
		
	}
	private void HideOptionPay(GameObject go,string caption)
	{
		// Needs a BoxCollider on go and a UILabel beneath it; once the collider is off, the
		// checkbox takes no clicks.
		go.GetComponent<BoxCollider>().enabled=false;
		go.gameObject.GetComponentInChildren<UILabel>().text=caption;
	}
	//首冲显示
	private void showFirstPurchase(int index,bool _isShow)
	{
		FirstPurchase_Sprite[index].gameObject.SetActive(_isShow);
		FirstPurchase_Des[index].gameObject.SetActive(_isShow);
		// Hiding a badge still leaves a description for indices 2, 3 and 4, rewritten to the plain
		// gift text. Other indices stay fully hidden.
		if(!_isShow)
		{
			switch(index)
			{
			case 2:
				FirstPurchase_Des[index].GetComponent<UILabel>().text="赠20钻石";	
				FirstPurchase_Des[index].gameObject.SetActive(true);
				break;
			case 3:
				FirstPurchase_Des[index].GetComponent<UILabel>().text="赠210钻石";	
				FirstPurchase_Des[index].gameObject.SetActive(true);
				break;
			case 4:
				FirstPurchase_Des[index].GetComponent<UILabel>().text="赠1275钻石";	
				FirstPurchase_Des[index].gameObject.SetActive(true);
				break;
			}
		}

	}
	//播放电信弹出页面，显示购买钻石的按钮
	public void showNetWindow()
	{
		int FirstPurchaseTime=playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_FirstPurchase,0);
		messageItems.SetActive(false);
		netItems.SetActive(true);
		Option_net.GetComponent<UICheckbox>().isChecked=true;
		Option_message.GetComponent<UICheckbox>().isChecked=false;
		// The saved value holds one flag per pack as a decimal digit (units, tens, hundreds), and
		// an odd digit means already bought. For 110 the units digit 0 shows the badge on item 2,
		// while tens 1 and hundreds 1 hide the badges on items 3 and 4.
		if(FirstPurchaseTime%2==0)
		{
			showFirstPurchase(2,true);
		}
		else
		{
			showFirstPurchase(2,false);
		}
		if((FirstPurchaseTime/10)%2==0)
		{
			showFirstPurchase(3,true);
		}
		else
		{
			showFirstPurchase(3,false);
		}
		if((FirstPurchaseTime/100)%2==0)
		{
			showFirstPurchase(4,true);
		}
		else
		{
			showFirstPurchase(4,false);
		}
		IsNetWindow=true;

	}
	//出哈哈联动显示的页面，显示购买钻石按钮
	public void showMessageWindow()
	{
		int FirstPurchaseTime=playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_FirstPurchase,0);
		messageItems.SetActive(true);
		netItems.SetActive(false);
		Option_net.GetComponent<UICheckbox>().isChecked=false;
		Option_message.GetComponent<UICheckbox>().isChecked=true;
		// Both branches hide the badges on indices 0, 1 and 5, so this tab never shows a
		// first-purchase mark.
		if(FirstPurchaseTime%2==0)
		{
			showFirstPurchase(0,false);
		}
		else
		{
			showFirstPurchase(0,false);
		}
		if((FirstPurchaseTime/10)%2==0)
		{
			showFirstPurchase(1,false);
		}
		else
		{
			showFirstPurchase(1,false);
		}
		if((FirstPurchaseTime/100)%2==0)
		{
			showFirstPurchase(5,false);
		}
		else
		{
			showFirstPurchase(5,false);
		}
		IsNetWindow=false;
	}
}
