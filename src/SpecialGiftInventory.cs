/*
 * Fetches a special award from the server and, when there is one, shows it in a panel for the
 * player to claim. Start asks for it half a second after load if the network is up; getAwardResult
 * fills the panel and sets SpecialAwardStatus to 1, or to -1 when the server offers none.
 * CollectAwards checks bag space, sets the status to -1, logs the claim by awardId and returns to
 * game mode, and the items are granted only when addSpecialAwardLogResult gets a result of 1.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


	/// <summary>
	/// One award slot: Init copies the item's name, icon and tint into the widgets and hands the
	/// item to the click handler.
	/// </summary>
	public class SpecialAwardItem : MonoBehaviour
	{
		public UISlicedSprite icon;
		public UILabel count;
		
		public string enName;
		public UILabel itemName;
		public RecipeItemClick itemClick;
		public InvGameItem gameItem;
		public UISprite reciveIcon;
		
		public void Init(InvGameItem _gameItem)
		{
			
			gameItem = _gameItem;
			
			enName = gameItem.name;
			itemName.text = gameItem.itemName;
			// A stack of one shows no count.
			count.text = gameItem.stackCount == 1 ? string.Empty : gameItem.stackCount.ToString();
			icon.atlas = gameItem.iconAtlas;
			icon.spriteName = gameItem.iconName;
			icon.color = gameItem.color;
			_gameItem.count *= _gameItem.durability;
			itemClick.PassItem(gameItem, gameItem.color, null, false);
		}
		
	}

public class SpecialGiftInventory : MonoBehaviour
{
    public Inventory settings;
    private List<SpecialAwardItem> normalAwardItemList = new List<SpecialAwardItem>();
    
    public GameObject ReciveButton;
    public UIGrid NormalTable;
    public GameObject listTable;
    public UIDraggablePanel _UIDraggablePanel;
    public InventoryCollector collector;
    public SpecialAwardItem itemPrefab;
    public GameObject specialGiftPanel;
    public UILabel titleLabel;
    public UILabel desLabel;
    
    static SpecialGiftInventory _instance;
    
    public static SpecialGiftInventory Instance { get { return _instance; } }
    
    /// <summary>
    /// 0 until a reply arrives, 1 while an award is shown, and -1 when there is none or it has been
    /// claimed.
    /// </summary>
    public static int SpecialAwardStatus = 0;
    
    void Start()
    {
        if (LDUtil.HasNet())
        {
            // Invoke finds the method by its name, so renaming getSpecialAward breaks this call.
            Invoke("getSpecialAward", 0.5f);
        }
    }
    
    
    
    void Init()
    {
        _instance = this;
    }
    void Awake()
    {
        Init();
    }
    void OnEnable()
    {
        
    }
    /// <summary>
    /// Set by getAwardResult and sent back with the claim, so a claim needs a successful fetch
    /// first.
    /// </summary>
    string awardId;
    public void getSpecialAward()
    {
        AccountSystem.GetInstance().GetSpecialAward(getAwardResult);
    }
    public void getAwardResult(System.Collections.Generic.Dictionary<string, object> table)
    {
        // The reply must carry title, awardId, des and awardItem, a list of tables each with name
        // and amount; a missing key throws.
        if (table["result"].ToString() == "1")
        {
            SpecialAwardStatus = 1;

            string title = table["title"].ToString();
            awardId = table["awardId"].ToString();

            string des = table["des"].ToString();
            titleLabel.text = title;
            desLabel.text = des;
            List<object> awards = table["awardItem"] as List<object>;

            if (awards != null && awards.Count > 0)
            {
                for (int i = 0; i < this.listTable.transform.childCount; i++)
                {
                    // Destroy takes effect at the end of the frame, so the old slots still exist
                    // while the new ones are added.
                    Destroy(listTable.transform.GetChild(i).gameObject);
                }
                this.normalAwardItemList.Clear();

                for (int i = 0; i < awards.Count; i++)
                {
                    Dictionary<string, object> awardTable = awards[i] as Dictionary<string, object>;

                    string name = awardTable["name"].ToString();
                    int amount = System.Convert.ToInt32(awardTable["amount"].ToString());

                    InvDatabase.GameItem gItem = new InvDatabase.GameItem();
                    gItem.name = name;
                    gItem.count = amount;

                    // Each slot starts at half scale at the origin; repositionNow below lets the
                    // grid place them.
                    SpecialAwardItem award = GameObject.Instantiate(this.itemPrefab) as SpecialAwardItem;
                    normalAwardItemList.Add(award);
                    award.transform.parent = listTable.transform;

                    award.Init(InvDatabase.CreateItem(gItem));

                    award.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    award.transform.localPosition = Vector3.zero;
                }
               
                NormalTable.repositionNow = true;
            }

            Inventory.Instance.KillGUI();
            specialGiftPanel.SetActive(true);
        }
        else
        {
            SpecialAwardStatus = -1;
        }
    }
    
    private void Receive(GameObject go)
    {
        if (LDGameState.hasGetServerTime)
        {
            CollectAwards();
        }
        else
        {
            Notify.Notification(T.UI("Please connect to the network"), Color.red, 2f);
        }
    }
    
    System.Collections.IEnumerator setFocus(int todayIndex)
    {
        yield return new WaitForEndOfFrame();
        
        float value = 0;
        // Indexes up to 7 scroll to the start (0), higher ones to the end (1).
        if (todayIndex <= 7)
        {
            value = 0;
        }
        else
        {
            value = 1;
        }
        _UIDraggablePanel.SetDragAmount(value, 0f, false);
    }
    
    
    private void CollectAwards()
    {
         if(!checkBagCount()) {
            Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2f);
            return;
        }

        // Set before the server replies, so the status stays -1 even if the log fails.
        SpecialAwardStatus = -1;

        AccountSystem.GetInstance().addSpecialAwardLog(awardId, addSpecialAwardLogResult);
        
        Inventory.Instance.GameMode();
    }

    void addSpecialAwardLogResult(System.Collections.Generic.Dictionary<string, object> table)
    {
        // Any result other than "1" is ignored without a notice.
        if (table["result"].ToString().Equals("1"))
        {
            GetRewards();
        }
    }
    
    
    void GetRewards()
    {
        for (int i = 0; i < normalAwardItemList.Count; i++)
        {
            
            // Diamonds go to the balance and DiamondDataPrefs; other items go to the bag or, if
            // they don't fit, give a notice.
            if (normalAwardItemList[i].gameItem.name == "Diamond")
            {
                DiamondManager.Award(normalAwardItemList[i].gameItem.stackCount);
                DiamondDataPrefs.GetInstance().awardDiamond(normalAwardItemList[i].gameItem.stackCount, System.DateTime.Now.ToString());
            }
            else
            {
                if (collector.CanCollect(normalAwardItemList[i].gameItem))
                {
                    collector.Collect(normalAwardItemList[i].gameItem);
                }
                else
                {
                    Notify.Notification(T.Items("Collect_Failed", normalAwardItemList[i].gameItem.stackCount.ToString(), normalAwardItemList[i].gameItem.itemName), Color.white, 2f);
                }
            }
        }
    }
    
    
    /// <summary>
    /// Diamonds need no slot, so three awards with one Diamond need two empty slots.
    /// </summary>
    bool checkBagCount()
    {
        int neededSlots = 0;
        int normalCount = 0;
        
        for (int i = 0; i < normalAwardItemList.Count; i++)
        {
            if (normalAwardItemList[i].gameItem.name != "Diamond")
            {
                normalCount++;
            }
        }
        
            neededSlots += normalCount;
        return collector.EmptyCount() >= neededSlots;
    }
    
    public void closeGiftInventoryWindows()
    {
        Inventory.Instance.GameMode();
    }
}
