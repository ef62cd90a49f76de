/*
 * Shows a detail panel for an item and lets the player buy it with diamonds. The name-and-text
 * Initialize shows no icon or purchase button. The InvGameItem Initialize fills in icon, name,
 * description and quality background, computes the cost and decides whether the buttons show.
 * Purchase charges diamonds only after the item is collected. A player short of diamonds is sent
 * to the Settings object's ShowMoreDiamond.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecipeItemDescription : MonoBehaviour
{

    public InventoryCollector collector;
    public GameObject panel;
    public UISlicedSprite itemIcon;
    public UILabel itemName;
    public UILabel itemDescription;
    public UILabel itemCost;
    public GameObject purchaseButton;
    public GameObject cancelButton;

    private InvGameItem item;
    private NumberExperiment number;
    private int cost;

    /// <summary>
    /// Static, so it holds whichever instance woke last; noBuyPanel is shared the same way.
    /// </summary>
    public static RecipeItemDescription instance;
    public GameObject item1;
    public GameObject item2;
    public GameObject item3;
    private List<string> vipItems = GameCommon.vipItems;

    private static GameObject noBuyPanel;
    void Awake()
    {
        // Awake needs a child named NoBuyPanel.
        noBuyPanel = transform.FindChild("NoBuyPanel").gameObject;
        instance = this;
    }

    public void Initialize(string name, string description)
    {
        if (item1)
        {
            item1.SetActive(false);
            item2.SetActive(false);
            item3.SetActive(false);
        }
        panel.SetActive(true);
        itemIcon.atlas = null;
        itemIcon.spriteName = null;
        itemName.text = name;
        itemDescription.text = description;
        itemIcon.color = Color.white;
        purchaseButton.SetActive(false);
    }

    private bool firstInit = true;
    private GameObject pinzhi;
    public void Initialize(InvGameItem item, Color itemColor, NumberExperiment number = null, bool canBuy = true)
    {

        // Runs once per component. It lowers the Background sprite's depth by one and wraps
        // itemIcon in a new "Icon" parent, keeping the icon's old scale. Resetting that parent's
        // scale below then leaves the icon's own scale unchanged.
        if (firstInit && itemIcon)
        {
            
            UISprite bgImage = itemIcon.transform.parent.FindChild("Background").GetComponent<UISprite>();

            if (bgImage)
            {
                bgImage.depth--;
            }

            
            Vector3 oldScale = itemIcon.transform.localScale;
            GameObject iconObj = new GameObject("Icon");
            iconObj.transform.parent = itemIcon.transform.parent;
            iconObj.transform.localScale = Vector3.one;
            iconObj.transform.eulerAngles = Vector3.zero;
            iconObj.transform.localPosition = Vector3.zero;

            itemIcon.transform.parent = iconObj.transform;
            itemIcon.transform.localScale = oldScale;

            
            firstInit = false;
        }

        // Items named Diamond leave the panel as it was.
        if (item.name == "Diamond")
        {
            return;
        }
        if (item1)
        {
            item1.SetActive(false);
            item2.SetActive(false);
            item3.SetActive(false);
        }
        panel.SetActive(true);
        itemIcon.atlas = item.iconAtlas;
        itemIcon.spriteName = item.iconName;
        // Destroys the quality background from the previous item before adding one for this item.
        if (pinzhi != null)
        {
            DestroyObject(pinzhi.gameObject);
        }
        itemIcon.transform.parent.localScale = Vector3.one;
        pinzhi = RotateSelf.AddBeiJingTu(item.baseItem, itemIcon);
            
            itemName.text = item.itemName;
            itemDescription.text = item.itemDesc;
        
        itemIcon.color = itemColor;
        this.item = item;
        this.number = number;
        // Uses the experiment value if a NumberExperiment is given, otherwise the price, times
        // stackCount. For example, price 5 with stackCount 3 gives 15.
        cost = ((number != null) ? (int)number.Value : item.price) * item.stackCount;


        // VIP items for non-VIP players, a cost of zero or less, and canBuy false all hide both
        // buttons; itemCost is updated only when they show.
        if (vipItems.Contains(item.name) && !LDGameState.VIP)
        {
            purchaseButton.SetActive(false);
            cancelButton.SetActive(false);
        } 
        else if (cost <= 0 || canBuy == false)
        {
            purchaseButton.SetActive(false);
            cancelButton.SetActive(false);
        }
        else
        {
            itemCost.text = cost.ToString();
            cancelButton.SetActive(true);
            purchaseButton.SetActive(true);
        }
    }
    public void Close()
    {
        panel.SetActive(false);
    }
    void Purchase()
    {
		Purchase (item, collector, cost, number);
	}

	public static void Purchase(InvGameItem item, InventoryCollector collector, int cost, NumberExperiment number) {
        if (!DiamondManager.CanCostDiamond())
        {
            return;
        }
        if (DiamondManager.value >= cost) {
            // Collects the larger of count and durability; for example, count 1 with durability 64
            // collects 64.
            int itemCount = (item.count < item.durability) ? item.durability : item.count;
            // Diamonds are spent only when Collect succeeds, so a failed collect costs nothing.
            if (collector.Collect(item.name, item.data, itemCount)) {
                DiamondManager.Spend(cost);
                DiamondDataPrefs.GetInstance().useDiamond(cost, System.DateTime.Now.ToString());
                LDReYun.GameSetEconomy(item.itemName, 1, cost);
                UmengStatistics.BuyOfTotal(item.name, 1, cost);
                if (!NGUITools.mute) {
					 NGUITools.PlaySound(GameObject.FindWithTag("PurchaseSounds").GetComponent<AudioSource>().clip);
				}
				Notify.Notification(T.UI("Purchase successful!"), Color.green, 2.0f);
                if (number != null && number.Variant != null)
                {
                    number.Variant.TrackGoal("Purchased", cost);
                }
            } else {
                Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2.0f);
            }
        } else {

            // Asks the object tagged Settings to show ShowMoreDiamond with the needed cost.
            GameObject.FindWithTag("Settings").SendMessage("ShowMoreDiamond",cost);
        }
    }
}
