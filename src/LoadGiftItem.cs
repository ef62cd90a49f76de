/*
 * Runs a shop panel that sells eight gift bags, each described by parallel arrays of sprite names,
 * English item names, display names, counts and data bytes. SaveData builds these arrays once and
 * files them under keys 1 to 8. A Load* method fills the five GiftItem slots through InitGift,
 * sets the price and order id from GameCommon, sets state and lays the slots out through
 * BagTransform. SlotStorage then runs addItem as a trial collect to check inventory room before
 * asking LDIAP for an order. Click grants the items cached in ItemDic by that trial, so Click only
 * works after a successful SlotStorage for the same bag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Only one instance is expected: Awake stores this object in the static Instance. Each Load*
/// method rewrites state, orderId and the labels, so the last bag loaded is the one SlotStorage
/// buys.
/// </summary>
public class LoadGiftItem : MonoBehaviour
{
  
    /// <summary>
    /// The five slot widgets, in on-screen order. InitGift fills them by position, and BagTransform
    /// indexes list[0] to list[4] directly, so the list must hold at least five entries.
    /// </summary>
    public List<GiftItem> list;

    /// <summary>
    /// Sprite names for each bag, stored in Info. InitGift shows only the text before the first
    /// underscore of each entry.
    /// </summary>
    string[] newPlayerSpName;
    string[] AncientRelicsSpName;
    string[] DustyTreasuresSpName;
    string[] GiftBag4SpName;
    string[] GiftBag5SpName;
	string[] GiftBag6SpName;
    string[] GiftBag7SpName;
    string[] GiftBag8SpName;

    /// <summary>
    /// Per-item quantities for each bag, index-aligned with the name arrays. They appear as slot
    /// counts and drive how much addItem and Click collect or remove.
    /// </summary>
    int[] newPlayerCount;
    int[] AncientRelicsCount;
    int[] DustyTreasuresCount;
    int[] GiftBag4Count;
    int[] GiftBag5Count;
	int[] GiftBag6Count;
    int[] GiftBag7Count;
    int[] GiftBag8Count;

    /// <summary>
    /// Display names for each bag, stored in Des and passed to the slots.
    /// </summary>
    string[] newPlayerItem;
    string[] AncientRelicsItem;
    string[] DustyTreasuresItem;
    string[] GiftBag4Item;
    string[] GiftBag5Item;
    string[] GiftBag6Item;
    string[] GiftBag7Item;
    string[] GiftBag8Item;

    /// <summary>
    /// English item names for each bag. They are the keys addItem uses for ItemDic and the lookups
    /// Click makes into it, so the two must stay identical.
    /// </summary>
    string[] newPlayerEngItem;
    string[] AncientRelicsEngItem;
    string[] DustyTreasuresEngItem;
    string[] GiftBag4EngItem;
    string[] GiftBag5EngItem;
    string[] GiftBag6EngItem;
    string[] GiftBag7EngItem;
    string[] GiftBag8EngItem;

    /// <summary>
    /// Per-bag data bytes, stored in itemData. addItem gives every created item the last byte of
    /// its bag's array.
    /// </summary>
    byte[] GiftBag1Data;
    byte[] GiftBag2Data;
    byte[] GiftBag3Data;
    byte[] GiftBag4Data;
    byte[] GiftBag5Data;
	byte[] GiftBag6Data;
    byte[] GiftBag7Data;
    byte[] GiftBag8Data;

    /// <summary>
    /// Info, Des, enName, data and itemData all share the keys 1 to 8, one per bag, in the order
    /// SaveData adds them. InitGift reads all five with the same key.
    /// </summary>
    Dictionary<int, string[]> Info = new Dictionary<int, string[]>();
    Dictionary<int, string[]> Des = new Dictionary<int, string[]>();
    Dictionary<int, string[]> enName = new Dictionary<int, string[]>();
    /// <summary>
    /// Maps a bag key to its count array. Inside addItem the parameter named data hides this field,
    /// so that method never reads the dictionary.
    /// </summary>
    Dictionary<int, int[]> data = new Dictionary<int, int[]>();

    Dictionary<int, byte[]> itemData = new Dictionary<int, byte[]>();

    public GameObject GiftItemIcon1;
    public GameObject GiftItemIcon2;

    /// <summary>
    /// Sprite of GiftItemIcon1, cached in Awake. BagTransform switches its atlas and sprite name
    /// for each layout. Icon2Sprite is cached but not changed here.
    /// </summary>
    UISlicedSprite Icon1Sprite;
    UISlicedSprite Icon2Sprite;

    public UIAtlas GUI;
    public UIAtlas Blocks;

    /// <summary>
    /// The bag currently shown. SlotStorage picks the arrays to check from it, and
    /// BagTransform(true) picks the layout from it.
    /// </summary>
    public selectList state;
    public InventoryCollector inventoryCollector = null;
    /// <summary>
    /// Holds the InvGameItem for each item of the last bag addItem checked, keyed by English name.
    /// addItem fills it; Click reads and then clears it.
    /// </summary>
    public Dictionary<string, InvGameItem> ItemDic = new Dictionary<string, InvGameItem>();

    public sortButton sort;
    /// <summary>
    /// Set to "true" together with the PlayerPrefs key "isTrue" once the new-player bag has been
    /// granted.
    /// </summary>
    string isTrue;

    public UILabel label;

    public Notify notify;

    UIButtonMessage button;

    public UILabel buyLabel;
    public UILabel desLabel;
    public UILabel lableOnlyBuyOnce;

    public sortButton sortTab;
    
    /// <summary>
    /// Guards SaveData. Dictionary.Add throws on a duplicate key, so the registration must not run
    /// twice.
    /// </summary>
    bool hadInitData = false;

    /// <summary>
    /// Stays -1 until a Load* method copies realOrderID from GameCommon. OnEnable always loads a
    /// bag, so by the time the buy button is reachable it normally holds that bag's id.
    /// </summary>
    int orderId = -1;

    static LoadGiftItem _instance;

    public static LoadGiftItem Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// SaveData runs first so the dictionaries are ready before OnEnable starts init, which reads
    /// them through InitGift. The icon sprites must be cached here before any BagTransform call
    /// uses Icon1Sprite.
    /// </summary>
    void Awake()
    {
        SaveData();
        _instance = this;
        Icon1Sprite = GiftItemIcon1.GetComponent<UISlicedSprite>();
        Icon2Sprite = GiftItemIcon2.GetComponent<UISlicedSprite>();
    }

    /// <summary>
    /// Each time the panel is enabled, it is reset to its default bag through the init coroutine.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(init());
    }
    /// <summary>
    /// Each value names one of the eight bags in the order of keys 1 to 8. The Load* methods set
    /// it, and SlotStorage and BagTransform switch on it.
    /// </summary>
    public enum selectList
    {
        state1,
        state2,
        state3,
        state4,
        state5,
        state6,
        state7,
        state8,
    }

    /// <summary>
    /// Handler for the buy action. It checks inventory room for the bag in state and only then
    /// starts an order for orderId. If there is no room it shows a red notice and creates no order.
    /// </summary>
    public void SlotStorage()
    {
        // A pending-order guard. Unless the channel is ThreeNet, a second purchase is refused
        // while WaitingWindow is showing.
        if (GameCommon.quDaoID != PackageType.ThreeNet && WaitingWindow.isShow())
        {
            Notify.Notification(T.UI("An order is being processed..."), Color.red, 2);
            return;
        }
        // Every case has the same shape: it clears ItemDic, runs the trial collect for that bag's
        // English names, counts and data, then either creates the order or shows the no-room
        // message. A successful check leaves ItemDic filled for the later Click.
        switch (state)
        {
            case selectList.state1:
                ItemDic.Clear();
                if (checkStorage(newPlayerEngItem, newPlayerCount, GiftBag1Data))
                {
                    // orderId is whatever the last Load* method stored, so state and orderId must
                    // come from the same Load* call.
                    LDIAP.Instance.CreatOrder(orderId);

                }
                else
                {
                    Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2);
                }
                break;
            case selectList.state2:
                ItemDic.Clear();
                if (checkStorage(AncientRelicsEngItem, AncientRelicsCount, GiftBag2Data))
                {
                    LDIAP.Instance.CreatOrder(orderId);
                }
                else
                {
                    Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2);
                }
                break;
            case selectList.state3:
                ItemDic.Clear();
                if (checkStorage(DustyTreasuresEngItem, DustyTreasuresCount, GiftBag3Data))
                {
                    LDIAP.Instance.CreatOrder(orderId);
                }
                else
                {
                    Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2);
                }
                break;
            case selectList.state4:
                ItemDic.Clear();
                if (checkStorage(GiftBag4EngItem, GiftBag4Count, GiftBag4Data))
                {
                    LDIAP.Instance.CreatOrder(orderId);
                }
                else
                {
                    Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2);
                }
                break;
            case selectList.state5:
                ItemDic.Clear();
                if (checkStorage(GiftBag5EngItem, GiftBag5Count, GiftBag5Data))
                {
                    LDIAP.Instance.CreatOrder(orderId);
                }
                else
                {
                    Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2);
                }
                break;
            case selectList.state6:
                ItemDic.Clear();
                if (checkStorage(GiftBag6EngItem, GiftBag6Count, GiftBag6Data))
                {
                    LDIAP.Instance.CreatOrder(orderId);
                }
                else
                {
                    Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2);
                }
                break;
            case selectList.state7:
                ItemDic.Clear();
                if (checkStorage(GiftBag7EngItem, GiftBag7Count, GiftBag7Data))
                {
                    LDIAP.Instance.CreatOrder(orderId);
                }
                else
                {
                    Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2);
                }
                break;
            case selectList.state8:
                ItemDic.Clear();
                if (checkStorage(GiftBag8EngItem, GiftBag8Count, GiftBag8Data))
                {
                    LDIAP.Instance.CreatOrder(orderId);
                }else
                {
                    Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2);
                }
                break;
        }
    }

    /// <summary>
    /// Returns addItem's result unchanged. True means every item passed the collect test, or an
    /// item named Diamond was reached; as a side effect ItemDic holds the created items.
    /// </summary>
    public bool checkStorage(string[] strItem, int[] itemCount, byte[] data)
    {
        return addItem(strItem, itemCount, data);
    }

    /// <summary>
    /// Chooses the default bag when the panel opens. If sortTab.respwan() is true the Ancient
    /// Relics bag is shown and its tab checked; otherwise the new-player bag is shown with its
    /// buy-once label. It yields once and has no other steps.
    /// </summary>
    public IEnumerator init()
    {
        if (sortTab.respwan())
        {
            LoadAncientRelics();
            lableOnlyBuyOnce.text = string.Empty;
            sortTab.gift2Box.isChecked = true;
        }
        else
        {
            // LoadNewPlayerGift already sets the same label text, so the assignment after it
            // changes nothing.
            LoadNewPlayerGift();
            lableOnlyBuyOnce.text = "Can Only Buy Once";
        }
        yield return null;
    }

    void Update()
    {

    }

    /// <summary>
    /// Shows bag 1. BagTransform(false) can run before state is set because its false branch never
    /// reads state. The price label comes from the MyCommonData entry for payType.XinShouLiBao.
    /// </summary>
    public void LoadNewPlayerGift()
    {
        BagTransform(false);
        InitGift(1);
        // getDataByOrder takes the payType cast to int. The realOrderID it returns, not the
        // payType, is what SlotStorage later sends to LDIAP.
        GameCommon.MyCommonData comData = GameCommon.getDataByOrder((int)GameCommon.payType.XinShouLiBao);
        buyLabel.text = string.Format(T.UI("${0} Buy"), comData.price);
        label.text = "New Player GiftBox";
        orderId = comData.realOrderID;
        desLabel.text = string.Empty;
        lableOnlyBuyOnce.text = "Can Only Buy Once";
        state = selectList.state1;
    }

    /// <summary>
    /// Shows bag 2 in the five-slot layout, with no buy-once label and no description.
    /// </summary>
    public void LoadAncientRelics()
    {
        BagTransform(false);
        InitGift(2);
        GameCommon.MyCommonData comData = GameCommon.getDataByOrder((int)GameCommon.payType.YuanGuYiWu);
        buyLabel.text = string.Format(T.UI("${0} Buy"), comData.price);
        label.text = "Ancient Relics";
        orderId = comData.realOrderID;
        desLabel.text = string.Empty;
        lableOnlyBuyOnce.text = string.Empty;
        state = selectList.state2;
    }

    /// <summary>
    /// Shows bag 3 in the five-slot layout, priced from payType.ZhanShenBaoZang.
    /// </summary>
    public void LoadDustyTreasures()
    {
        BagTransform(false);
        InitGift(3);
        GameCommon.MyCommonData comData = GameCommon.getDataByOrder((int)GameCommon.payType.ZhanShenBaoZang);
        buyLabel.text = string.Format(T.UI("${0} Buy"), comData.price);
        label.text = "Dusty Treasures";
        orderId = comData.realOrderID;
        desLabel.text = string.Empty;
        lableOnlyBuyOnce.text = string.Empty;
        state = selectList.state3;
    }

    /// <summary>
    /// Shows bag 4, which has two items. BagTransform(true) is called last because its true branch
    /// switches on state; calling it before state is set would lay out the previous bag.
    /// </summary>
    public void LoadGiftBag4()
    {
        InitGift(4);
        GameCommon.MyCommonData comData = GameCommon.getDataByOrder((int)GameCommon.payType.ShunYiLiBao);
        buyLabel.text = string.Format(T.UI("${0} Buy"), comData.price);
        label.text = "Teleport GiftBox";
        orderId = comData.realOrderID;
        desLabel.text = "Put the Bed on the ground,use the Teleport to return here,no longer to afraid forget the home.";
        lableOnlyBuyOnce.text = string.Empty;
        state = selectList.state4;
        // state is state4 here, so the two-slot layout with the Bed sprite is applied.
        BagTransform(true);
    }

    /// <summary>
    /// Shows bag 5, two items, laid out the same way as bag 4 but with the Anvil sprite.
    /// </summary>
    public void LoadGiftBag5()
    {
        InitGift(5);
        GameCommon.MyCommonData comData = GameCommon.getDataByOrder((int)GameCommon.payType.GongJiangLiBao);
        buyLabel.text = string.Format(T.UI("${0} Buy"), comData.price);
        label.text = "Craftsman GiftBox";
        orderId = comData.realOrderID;
        desLabel.text = "Put the Anvil on the ground,use the Iron Hammer to fix it,it'll recovery the durability of equipment instantly.";
        lableOnlyBuyOnce.text = string.Empty;
        state = selectList.state5;
        BagTransform(true);
    }

    /// <summary>
    /// Shows bag 6, a single item in the centred one-slot layout.
    /// </summary>
    public void LoadGiftBag6()
    {
        InitGift(6);
        GameCommon.MyCommonData comData = GameCommon.getDataByOrder((int)GameCommon.payType.LangRenShuaGuaiXiang);
        buyLabel.text = string.Format(T.UI("${0} Buy"), comData.price);
        label.text = "Werewoolf Spawner";
        orderId = comData.realOrderID;
        desLabel.text = "It can continually refresh the Werewoolf Spawner(use only at night)";
        lableOnlyBuyOnce.text = string.Empty;
        state = selectList.state6;
        BagTransform(true);
    }

    /// <summary>
    /// Shows bag 7. Its layout matches bag 6, since BagTransform shares the state6 and state7 case.
    /// </summary>
    public void LoadGiftBag7()
    {
        InitGift(7);
        GameCommon.MyCommonData comData = GameCommon.getDataByOrder((int)GameCommon.payType.HeiLangRenShuaGuaiXiang);
        buyLabel.text = string.Format(T.UI("${0} Buy"), comData.price);
        label.text = "WerewoolfBlack Spawner";
        orderId = comData.realOrderID;
        desLabel.text = "It can continually refresh the WerewoolfBlack Spawner(use only at night)";
        lableOnlyBuyOnce.text = string.Empty;
        state = selectList.state7;
        BagTransform(true);
    }

    /// <summary>
    /// Shows bag 8, a single item. Unlike bags 4 to 7, its title and description go through T.UI.
    /// </summary>
    public void LoadGiftBag8()
    {
        InitGift(8);
        GameCommon.MyCommonData comData = GameCommon.getDataByOrder((int)GameCommon.payType.PoHuaiZhiWang);
        buyLabel.text = string.Format(T.UI("${0} Buy"), comData.price);
        label.text = T.UI("King of destruction spree");
        orderId = comData.realOrderID;
        desLabel.text = T.UI("0.1$to buy the King of destruction spree available TNT X1");
        lableOnlyBuyOnce.text = string.Empty;
        state = selectList.state8;
        BagTransform(true);
    }

    /// <summary>
    /// Writes bag j's entries into the slots in list order, using a running index i. Bags 1 to 3
    /// fill slots 1 to 5 with entries 0 to 4. Bags 4 and 5 fill slots 1 and 2, then set i to 0 at
    /// slot 3. Bags 6 to 8 fill slot 1, then set i to 0 at slot 2. With i at 0 no case matches, so
    /// later slots keep their old contents; BagTransform hides them.
    /// </summary>
    public void InitGift(int j)
    {
        // i is 1-based: slot case i reads entry i - 1 of each array.
        int i = 1;

        foreach (GiftItem gift_item in list)
        {
            // Every slot's count label is reset to "1" first, including slots the switch leaves
            // untouched. overrideAtt then receives the real count as a string.
            gift_item.Count.text = "1";
            
            switch (i)
            {
                case 1:
                    // Passes, in order: the sprite name up to the first underscore, the count as
                    // text, the display name, the English name and the data byte. For j = 4 this
                    // gives "Bed" with "1" in slot 1 and "Teleport" with "2" in slot 2.
                    gift_item.overrideAtt(Info[j][i - 1].Split('_')[0], data[j][i - 1].ToString(), Des[j][i - 1], enName[j][i - 1].ToString(), itemData[j][i - 1]);
                    i++;
                    break;
                case 2:
                    // Bags 6, 7 and 8 have only one entry, so reading index 1 would go past their
                    // arrays; resetting i stops filling here.
                    if (j == 6 || j == 7 || j == 8)
                    {
                        i = 0;
                    }
                    else
                    {
                        gift_item.overrideAtt(Info[j][i - 1].Split('_')[0], data[j][i - 1].ToString(), Des[j][i - 1], enName[j][i - 1].ToString(), itemData[j][i - 1]);
                        i++;
                    }
                    break;
                case 3:
                    // Bags 4 and 5 have two entries, so filling stops at the third slot.
                    if (j == 4 || j == 5)
                    {
                        i = 0;
                    }
                    else
                    {
                        gift_item.overrideAtt(Info[j][i - 1].Split('_')[0], data[j][i - 1].ToString(), Des[j][i - 1], enName[j][i - 1].ToString(), itemData[j][i - 1]);
                        i++;
                    }
                    break;
                case 4:
                    if (j == 4 || j == 5)
                    {
                        i = 0;
                    }
                    else
                    {
                        gift_item.overrideAtt(Info[j][i - 1].Split('_')[0], data[j][i - 1].ToString(), Des[j][i - 1], enName[j][i - 1].ToString(), itemData[j][i - 1]);
                        i++;
                    }
                    break;
                // The fifth slot writes entry 4 but does not increment i, so any slot after the
                // fifth would receive entry 4 again.
                case 5:
                    if (j == 4 || j == 5)
                    {
                        i = 0;
                    }
                    else
                    {
                        gift_item.overrideAtt(Info[j][i - 1].Split('_')[0], data[j][i - 1].ToString(), Des[j][i - 1], enName[j][i - 1].ToString(), itemData[j][i - 1]);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the bag arrays and registers them under keys 1 to 8 in all five dictionaries. Awake
    /// calls it, and so does each Click overload; after the first run hadInitData makes it do
    /// nothing. The arrays are stored by reference, so Info[1] and newPlayerSpName are the same
    /// array.
    /// </summary>
    public void SaveData()
    {
        if (!hadInitData)
        {
            InitData();
            // Keys 1 to 8 match the number InitGift receives from each Load* method and the order
            // of the selectList values.
            Info.Add(1, newPlayerSpName);
            data.Add(1, newPlayerCount);
            Des.Add(1, newPlayerItem);
            enName.Add(1, newPlayerEngItem);
            itemData.Add(1, GiftBag1Data);
            Info.Add(2, AncientRelicsSpName);
            data.Add(2, AncientRelicsCount);
            Des.Add(2, AncientRelicsItem);
            enName.Add(2, AncientRelicsEngItem);
            itemData.Add(2, GiftBag2Data);
            Info.Add(3, DustyTreasuresSpName);
            data.Add(3, DustyTreasuresCount);
            Des.Add(3, DustyTreasuresItem);
            enName.Add(3, DustyTreasuresEngItem);
            itemData.Add(3, GiftBag3Data);
            Info.Add(4, GiftBag4SpName);
            data.Add(4, GiftBag4Count);
            Des.Add(4, GiftBag4Item);
            enName.Add(4, GiftBag4EngItem);
            itemData.Add(4, GiftBag4Data);
            Info.Add(5, GiftBag5SpName);
            data.Add(5, GiftBag5Count);
            Des.Add(5, GiftBag5Item);
            enName.Add(5, GiftBag5EngItem);
            itemData.Add(5, GiftBag5Data);
            Info.Add(6, GiftBag6SpName);
            data.Add(6, GiftBag6Count);
            Des.Add(6, GiftBag6Item);
            enName.Add(6, GiftBag6EngItem);
            itemData.Add(6, GiftBag6Data);
            Info.Add(7, GiftBag7SpName);
            data.Add(7, GiftBag7Count);
            Des.Add(7, GiftBag7Item);
            enName.Add(7, GiftBag7EngItem);
            itemData.Add(7, GiftBag7Data);
            Info.Add(8, GiftBag8SpName);
            data.Add(8, GiftBag8Count);
            Des.Add(8, GiftBag8Item);
            enName.Add(8, GiftBag8EngItem);
            itemData.Add(8, GiftBag8Data);
            hadInitData = true;
        }
    }

    /// <summary>
    /// Defines the contents of every bag. Within a bag, all name, count and data arrays must have
    /// equal length and the same item order, because the code indexes them together. The one
    /// exception is GiftBag8Data, created as a one-element array.
    /// </summary>
    public void InitData()
    {
        // Sprite names. The display arrays below differ from them in places, for example "Coal
        // Ore" against "LootCoal".
        newPlayerSpName = new string[] 
        { 
            "IronShovel",
            "IronAxe",
            "Bread",
            "LootCoal",
            "Diamand"
        };

        newPlayerEngItem = new string[]
        {
            "Iron Shovel",
            "Iron Axe",
            "Bread",
            "Coal Ore",
            "Diamond"
        };

        newPlayerItem = new string[]
        {
            "Iron Shovel",
            "Iron Axe",
            "Bread",
            "Coal",
            "Diamond"
        };

        AncientRelicsSpName = new string[]
        {
            "Hammer",
            "Hoe",
            "IronAxe",
            "IronShovel",
            "IronPickAxe"
        };

        AncientRelicsEngItem = new string[]
        {
            "Iron Hammer",
            "Hoe",
            "Iron Axe",
            "Iron Shovel",
            "Iron Dig"
        };

        AncientRelicsItem = new string[]
        {
            "Iron Hammer",
            "Hoe",
            "Iron Axe",
            "Iron Shovel",
            "Iron Dig"
        };

        DustyTreasuresSpName = new string[]
        {
            "ArmorIron",
            "PantsWarrior",
            "BootsWarrior",
            "ShieldSaw",
            "HelmetIron"
        };

        DustyTreasuresEngItem = new string[]
        {
            "Warrior Armor",
            "Warrior Pants",
            "Warrior Boots",
            "Saw Shield",
            "Skeletone Helmet"
        };

        DustyTreasuresItem = new string[]
        {
            "Warrior Armor",
            "Warrior Pants",
            "Warrior Boots",
            "Saw Shield",
            "Skeletone Helmet"
        };

        GiftBag4SpName = new string[]
        {
            "Bed",
            "Teleport"
        };

        GiftBag4EngItem = new string[]
        {
            "Bed",
            "Teleport"
        };

        GiftBag4Item = new string[]
        {
            "Bed",
            "Teleport"
        };

        GiftBag5SpName = new string[]
        {
            "Anvil",
            "Hammer"
        };

        GiftBag5EngItem = new string[]
        {
            "Anvil",
            "Iron Hammer"
        };

        GiftBag5Item = new string[]
        {
            "Anvil",
            "Iron Hammer"
        };

        GiftBag6SpName = new string[] {
            "AntiqueSpawner",
        };

        GiftBag6EngItem = new string[]
        {
            "Antique Spawner",
        };

        GiftBag6Item = new string[]
        {
            "Werewoolf Spawner"
        };

        GiftBag7SpName = new string[] {
            "AntiqueSpawner",
        };

        GiftBag7EngItem = new string[]
        {
            "Antique Spawner",
        };

        GiftBag7Item = new string[]
        {
            "WerewoolfBlack Spawner"
        };

        GiftBag8SpName = new string[]{
            "TNT"
        };

        GiftBag8EngItem = new string[]
        {
            "TNT"
        };

        GiftBag8Item = new string[]
        {
            "TNT"
        };

        // Quantities line up with the name arrays. For bag 1, entry 4 (10) is the amount Click
        // awards through DiamondManager rather than collecting as an item.
        newPlayerCount = new int[]
        {
            1,
            1,
            1,
            5,
            10
        };

        AncientRelicsCount = new int[]
        {
            3,
            3,
            3,
            3,
            3
        };

        DustyTreasuresCount = new int[]
        {
            1,
            1,
            1,
            1,
            1
        };

        GiftBag4Count = new int[]
        {
            1,
            2
        };

        GiftBag5Count = new int[]
        {
            1,
            2
        };

        GiftBag6Count = new int[] { 1 };

        GiftBag7Count = new int[] { 1 };

        GiftBag8Count = new int[] { 1 };

        // These data arrays are created by length only, one slot per item in their bag.
        GiftBag1Data = new byte[5];
        GiftBag2Data = new byte[5];
        GiftBag3Data = new byte[5];
        GiftBag4Data = new byte[2];
        GiftBag5Data = new byte[2];
		// Bags 6 and 7 have the same sprite and English name, so these single data bytes and the
		// display names are the only fields that tell them apart.
		GiftBag6Data = new byte[]{ 27 };
        GiftBag7Data = new byte[] { 28 };
        GiftBag8Data = new byte[1];

    }

    /// <summary>
    /// A trial collect. For each non-blank name it builds an InvGameItem and adds it to ItemDic. If
    /// CanCollect rejects an item, the earlier ones are removed and false is returned. If every
    /// item is collected, all are removed again and true is returned. An item whose itemName is
    /// "Diamond" ends the method with true at once.
    /// </summary>
    public bool addItem(string[] strItem, int[] itemCount, byte[] data)
    {
        // ItemDic is rebuilt for each check, so it only ever describes the bag most recently
        // tested.
        ItemDic.Clear();
        // n tracks the index of the current non-blank name in itemCount. It starts at -1 and is
        // raised before first use, so the first item reads itemCount[0].
        int n = -1;
        foreach (string item in strItem)
        {
            // Blank names are skipped without advancing n, so counts stay aligned only while the
            // names contain no blanks.
            if (string.IsNullOrEmpty(item.Trim())) continue;
            InvDatabase.GameItem _dataItem = new InvDatabase.GameItem();
            // While n is below itemCount.Length it is incremented and the matching count assigned.
            if (n < itemCount.Length)
            {
                n++;
                _dataItem.count = itemCount[n];
            }
            _dataItem.name = item;
            // The loop overwrites _dataItem.data on each pass, so the item ends up with the last
            // byte of the array, not the byte at its own index. For bag 6 that byte comes from the
            // one-element { 27 } array.
            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    _dataItem.data = data[i];
                }
            }
            else
            {
                _dataItem.data = 0;
            }
            // InvDatabase.CreateItem turns the template into the InvGameItem that is cached and
            // collected.
            InvGameItem gameItem = InvDatabase.CreateItem(_dataItem);
            // For a non-zero configured count, the created item's count is multiplied by its
            // durability. An item with count 3 and durability 1 stays at 3.
            if (itemCount[n] != 0)
            {
                gameItem.count *= gameItem.durability;
            }
            // Dictionary.Add throws on a repeated key, so a bag must not list the same English
            // name twice.
            ItemDic.Add(item, gameItem);
            // This compares the itemName of the created item, not the configured name.
            if (gameItem.itemName != "Diamond" )
            {
                // On failure only the items before index n are removed, since item n itself was
                // never collected. ItemDic is emptied so Click cannot grant a half-checked bag.
                if (!inventoryCollector.CanCollect(gameItem))
                {
                    for (int i = 0; i < n; i++)
                    {
                        inventoryCollector.Remove(strItem[i], data[i], itemCount[i]);
                    }
                    ItemDic.Clear();
                    return false;
                }
                else
                {
                    // Removal happens only after the item at the last index has been collected,
                    // and then every item in the bag is removed with its own data byte and count.
                    if (inventoryCollector.Collect(gameItem))
                    {
                        if (n == strItem.Length - 1)
                        {
                            for (int i = 0; i < strItem.Length; i++)
                            {
                                inventoryCollector.Remove(strItem[i], data[i], itemCount[i]);
                            }
                            return true;
                        }
                    }
                }
            }
            else
            {
                // An item named Diamond is not tested against the inventory, and the loop stops
                // here.
                return true;
            }
        }
        // Reached only when the loop ends without returning, for example when the last name is
        // blank. The method still reports success.
        Debug.LogError("TJ");
        return true;
    }

    /// <summary>
    /// Grants a purchased bag by payType. The int is cast straight to the enum, so a value outside
    /// payType matches no case and nothing happens. It collects each item cached in ItemDic; if any
    /// collect fails, the earlier ones are removed and it returns. ItemDic must already hold this
    /// bag's entries from SlotStorage, because the indexer throws for a missing key.
    /// </summary>
    public void Click(int orderId)
    {
        GameCommon.payType type = (GameCommon.payType)orderId;
        // Makes sure the bag arrays exist even if Awake has not run. Once hadInitData is set, this
        // does nothing.
        SaveData();
        switch (type)
        {
            case GameCommon.payType.XinShouLiBao:
                // Only the first four entries are collected (i from 0 to 3). The fifth entry's
                // count is paid out as diamonds below instead.
                for (int i = 0; i < newPlayerItem.Length - 1; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[newPlayerEngItem[i]]))
                    {
                        // i == 3 is the last collected item. newPlayerCount[i + 1] is
                        // newPlayerCount[4], which is 10, so 10 diamonds are awarded and logged
                        // with the current time.
                        if (i == 3)
                        {
                            DiamondManager.Award(newPlayerCount[i + 1]);
                            DiamondDataPrefs.GetInstance().payDiamond(newPlayerCount[i + 1], DateTime.Now.ToString());
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            // Records that the new-player bag has been granted, both in the field
                            // and in PlayerPrefs under "isTrue". The panel then moves to the
                            // Ancient Relics bag, which changes state and orderId.
                            isTrue = "true";
                            PlayerPrefs.SetString("isTrue", "true");
                            sortTab.respwan();
                            LoadAncientRelics();
                            lableOnlyBuyOnce.text = string.Empty;
                            sortTab.gift2Box.isChecked = true;
                        }
                    }
                    else
                    {
                        // Rollback removes items 0 to i - 1 with data 0 and their configured
                        // counts. These counts are not multiplied by durability the way addItem's
                        // collected counts were.
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(newPlayerEngItem[j], 0, newPlayerCount[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            // The remaining cases share one pattern: collect each cached item in order, and after
            // the last one show the success notice and save that bag's PlayerPref flag. On a
            // failure, remove the earlier items, clear ItemDic and return.
            case GameCommon.payType.YuanGuYiWu:
                for (int i = 0; i < AncientRelicsEngItem.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[AncientRelicsEngItem[i]]))
                    {
                        // The success notice and the saved flag depend on reaching the final
                        // index, so a bag whose collection stops early records nothing.
                        if (i == AncientRelicsEngItem.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_YGYW, true);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(AncientRelicsEngItem[j], 0, AncientRelicsCount[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            case GameCommon.payType.ZhanShenBaoZang:
                // An error-level log written before bag 3's items are granted. It does not affect
                // control flow.
                Debug.LogError("已经加入");
                for (int i = 0; i < DustyTreasuresItem.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[DustyTreasuresEngItem[i]]))
                    {
                        if (i == DustyTreasuresItem.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_CFLB, true);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(DustyTreasuresEngItem[j], 0, DustyTreasuresCount[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();


                        return;
                    }
                }
                ItemDic.Clear();
                break;
            case GameCommon.payType.ShunYiLiBao:
                for (int i = 0; i < GiftBag4Item.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[GiftBag4EngItem[i]]))
                    {
                        if (i == GiftBag4Item.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_SYLB, true);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(GiftBag4EngItem[j], 0, GiftBag4Count[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            case GameCommon.payType.GongJiangLiBao:
                for (int i = 0; i < GiftBag5Item.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[GiftBag5EngItem[i]]))
                    {
                        if (i == GiftBag5Item.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_GJLB, true);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(GiftBag5EngItem[j], 0, GiftBag5Count[j]);
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            case GameCommon.payType.LangRenShuaGuaiXiang:
                for (int i = 0; i < GiftBag6Item.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[GiftBag6EngItem[i]]))
                    {
                        if (i == GiftBag6Item.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_LRLB, true);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(GiftBag6EngItem[j], 0, GiftBag6Count[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            case GameCommon.payType.HeiLangRenShuaGuaiXiang:
                for (int i = 0; i < GiftBag7Item.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[GiftBag7EngItem[i]]))
                    {
                        if (i == GiftBag7Item.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_HLLB, true);

                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(GiftBag7EngItem[j], 0, GiftBag7Count[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            // The loop for bag 8 matches the others, but no PlayerPref flag is saved on success.
            case GameCommon.payType.PoHuaiZhiWang:
                for (int i = 0; i < GiftBag8Item.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[GiftBag8EngItem[i]]))
                    {
                        if (i == GiftBag8Item.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                        }
                    }
                    else
                    {
                        // Bag 8 has one item, so at i = 0 this rollback loop has nothing to
                        // remove.
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(GiftBag8EngItem[j], 0, GiftBag8Count[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                // ItemDic is cleared after every completed grant, so granting again needs a fresh
                // SlotStorage check.
                ItemDic.Clear();
                break;
        }

    }

    /// <summary>
    /// Same steps as Click(int), taking the payType directly. Both overloads use the same ItemDic,
    /// flags and rollback rules, so a change to one usually has to be copied to the other.
    /// </summary>
    public void Click(GameCommon.payType _orderId)
    {
        SaveData();
        switch (_orderId)
        {
            case GameCommon.payType.XinShouLiBao:
                for (int i = 0; i < newPlayerItem.Length - 1; i++)
                {
                    // Like the int overload, this collects newPlayerEngItem entries 0 to 3 from
                    // ItemDic and awards newPlayerCount[4] diamonds at i == 3.
                    if (inventoryCollector.Collect(ItemDic[newPlayerEngItem[i]]))
                    {
                        if (i == 3)
                        {
                            DiamondManager.Award(newPlayerCount[i + 1]);
                            DiamondDataPrefs.GetInstance().payDiamond(newPlayerCount[i + 1], DateTime.Now.ToString());
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            isTrue = "true";
                            PlayerPrefs.SetString("isTrue", "true");
                            // The result of respwan() is not used here. The switch to Ancient
                            // Relics is unconditional after the new-player grant.
                            sortTab.respwan();
                            LoadAncientRelics();
                            lableOnlyBuyOnce.text = string.Empty;
                            sortTab.gift2Box.isChecked = true;
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j ++)
                        {
                            inventoryCollector.Remove(newPlayerEngItem[j], 0, newPlayerCount[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            // Grants bag 2 item by item and sets the YGYW flag only when all five have been
            // collected.
            case GameCommon.payType.YuanGuYiWu:
                for (int i = 0; i < AncientRelicsEngItem.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[AncientRelicsEngItem[i]]))
                    {
                        if (i == AncientRelicsEngItem.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_YGYW, true);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(AncientRelicsEngItem[j], 0, AncientRelicsCount[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            // Bag 3 follows the same pattern and sets the CFLB flag after the fifth item.
            case GameCommon.payType.ZhanShenBaoZang:
                Debug.LogError("已经加入");
                for (int i = 0; i < DustyTreasuresItem.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[DustyTreasuresEngItem[i]]))
                    {
                        if (i == DustyTreasuresItem.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_CFLB, true);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(DustyTreasuresEngItem[j], 0, DustyTreasuresCount[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();
                        

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            // Bags 4 and 5 have two items each, so i == 1 is the success step that sets the SYLB
            // or GJLB flag.
            case GameCommon.payType.ShunYiLiBao:
                for (int i = 0; i < GiftBag4Item.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[GiftBag4EngItem[i]]))
                    {
                        if (i == GiftBag4Item.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_SYLB, true);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(GiftBag4EngItem[j], 0, GiftBag4Count[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            case GameCommon.payType.GongJiangLiBao:
                for (int i = 0; i < GiftBag5Item.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[GiftBag5EngItem[i]]))
                    {
                        if (i == GiftBag5Item.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_GJLB, true);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(GiftBag5EngItem[j], 0, GiftBag5Count[j]);
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            // Bags 6 and 7 have one item each. A single successful collect sets the LRLB or HLLB
            // flag.
            case GameCommon.payType.LangRenShuaGuaiXiang:
                for (int i = 0; i < GiftBag6Item.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[GiftBag6EngItem[i]]))
                    {
                        if (i == GiftBag6Item.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_LRLB, true);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(GiftBag6EngItem[j], 0, GiftBag6Count[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            case GameCommon.payType.HeiLangRenShuaGuaiXiang:
                for (int i = 0; i < GiftBag7Item.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[GiftBag7EngItem[i]]))
                    {
                        if (i == GiftBag7Item.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_HLLB, true);
                            
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j ++)
                        {
                            inventoryCollector.Remove(GiftBag7EngItem[j], 0, GiftBag7Count[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
            // Bag 8 has one item, so its first successful collect shows the success notice.
            case GameCommon.payType.PoHuaiZhiWang:
                for (int i = 0; i < GiftBag8Item.Length; i++)
                {
                    if (inventoryCollector.Collect(ItemDic[GiftBag8EngItem[i]]))
                    {
                        if (i == GiftBag8Item.Length - 1)
                        {
                            Notify.Notification(T.UI("Get Success"), Color.green, 2);
                            
                        }
                    }
                    else
                    {
                        for (int j = 0; j < i; j++)
                        {
                            inventoryCollector.Remove(GiftBag8EngItem[j], 0, GiftBag8Count[j]);
                            Debug.Log("++++++");
                        }
                        ItemDic.Clear();

                        return;
                    }
                }
                ItemDic.Clear();
                break;
        }
        
    }



    /// <summary>
    /// Lays out the slots. false restores the five-slot grid: the top two slots at y = 91, all five
    /// active, and the icon on the GUI atlas. true chooses a compact layout from state for bags 4
    /// to 8, using the Blocks atlas.
    /// </summary>
    void BagTransform(bool _IsTransf)
    {
        // With true, any state from state1 to state3 matches no case and leaves the layout
        // unchanged. Callers must set state before calling.
        if (_IsTransf)
        {
            switch (state)
            {
                // Two-item bags: slots 1 and 2 sit side by side at x = -95 and 95 on y = 0, and
                // slots 3 to 5 are hidden.
                case selectList.state4:
                    list[0].transform.localPosition = new Vector3(-95f, 0f, 0f);
                    list[1].transform.localPosition = new Vector3(95f, 0f, 0f);
                    list[1].gameObject.SetActive(true);
                    list[2].gameObject.SetActive(false);
                    list[3].gameObject.SetActive(false);
                    list[4].gameObject.SetActive(false);
                    Icon1Sprite.atlas = Blocks;
                    Icon1Sprite.spriteName = "Bed";
                    break;
                case selectList.state5:
                    list[0].transform.localPosition = new Vector3(-95f, 0f, 0f);
                    list[1].transform.localPosition = new Vector3(95f, 0f, 0f);
                    list[1].gameObject.SetActive(true);
                    list[2].gameObject.SetActive(false);
                    list[3].gameObject.SetActive(false);
                    list[4].gameObject.SetActive(false);
                    Icon1Sprite.atlas = Blocks;
                    Icon1Sprite.spriteName = "Anvil";
                    break;
                // One-item bags: slot 1 is centred at the origin and slots 2 to 5 are hidden. Slot
                // 1 is never deactivated, so it stays visible.
                case selectList.state6:
                case selectList.state7:
                    list[0].transform.localPosition = new Vector3(0f, 0f, 0f);
                    list[1].gameObject.SetActive(false);
                    list[2].gameObject.SetActive(false);
                    list[3].gameObject.SetActive(false);
                    list[4].gameObject.SetActive(false);
                    Icon1Sprite.atlas = Blocks;
                    Icon1Sprite.spriteName = "AntiqueSpawner";
                    break;
                // Same one-slot layout as bags 6 and 7, but the icon uses the TNT sprite.
                case selectList.state8:
                    list[0].transform.localPosition = new Vector3(0f, 0f, 0f);
                    list[1].gameObject.SetActive(false);
                    list[2].gameObject.SetActive(false);
                    list[3].gameObject.SetActive(false);
                    list[4].gameObject.SetActive(false);
                    Icon1Sprite.atlas = Blocks;
                    Icon1Sprite.spriteName = "TNT";
                    break;
            }
               
        }
        else
        {
            // Restores the grid. Only list[0] and list[1] are moved back; slots 3 to 5 are not
            // moved in either branch, so their positions stay as set in the scene.
            list[0].transform.localPosition = new Vector3(-95f, 91f, 0f);
            list[1].transform.localPosition = new Vector3(95f, 91f, 0f);
            list[0].gameObject.SetActive(true);
            list[1].gameObject.SetActive(true);
            list[2].gameObject.SetActive(true);
            list[3].gameObject.SetActive(true);
            list[4].gameObject.SetActive(true);
            // Puts the icon back on the GUI atlas with the Saddle sprite, undoing the Blocks
            // sprite set by the compact layouts.
            Icon1Sprite.atlas = GUI;
            Icon1Sprite.spriteName = "Saddle";
        }
    }

}
