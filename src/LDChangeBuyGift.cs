/*
 * Fills and lays out a purchase window for one pay type and wires its pay buttons. ChangeGiftType
 * is the entry point. InitGift fetches the pack data, lets changeBtnView choose which pay buttons
 * show and what they call, stores the order ID, then writes the title, text and item slots through
 * ChangeGiftDisplay. ChangeGiftType then calls Inventory's ShowChargeOptionWindow and routes the
 * buttons: in the items view they go through checkCountMessage/checkCountNet, which check bag room
 * with isHasCount first, and in the other view they go straight to SDKService. A first-purchase
 * flag from player prefs decides whether the bonus notice FP_des shows, and OnDisable hides it and
 * restores the default layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class LDChangeBuyGift : MonoBehaviour
{

    public UILabel des;
    public UILabel title;
    /// <summary>
    /// Five slots, indexed 0 to 4. Packs fill slots 0 upward, two-item packs use slots 1 and 3, and
    /// single blocks use slot 2 alone, so the list needs at least five entries.
    /// </summary>
    public List<GiftItem> GiftItems;
    /// <summary>
    /// Pack data for the current pay type. It is set in InitGift, and changeBtnView may replace it
    /// when the price is above the message-pay limit.
    /// </summary>
    GameCommon.MyCommonData Data;
    int ItemCount;
    public UISlicedSprite Shadow1;
    public UIAtlas GUI;
    public UIAtlas Blocks;
    public UIAtlas LDGUI;

    public LDChangeBuyGift()
    {
        
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // Each opening starts hidden and in the non-VIP layout. InitGift moves objects only for
        // VIP, and in the 100/700/2550 branches it only turns FP_des on, never off.
        FP_des.gameObject.SetActive(false);
        //此处要还原设置
        CustomVipSize(false);
    }

    /// <summary>
    /// true hides Shadow1 and moves slot 0, its icon, the title and the description into the VIP
    /// layout. false puts the same objects back at their default values, so both branches must
    /// touch the same set of properties.
    /// </summary>
    void CustomVipSize(bool IsVipWindow)
    {
        if (IsVipWindow)
        {
            Shadow1.gameObject.SetActive(false);
            GiftItems[0].transform.localPosition = new Vector3(-180,17,0);
            title.transform.localPosition = new Vector3(0, 100, 0);
            des.transform.localScale = new Vector3(22, 22, 1);
            des.transform.localPosition = new Vector3(15, 5, 1);
            GiftItems[0].Icon.transform.localPosition = new Vector3(50, 0, 0);
        }
        else
        {
            Shadow1.gameObject.SetActive(true);
            GiftItems[0].transform.localPosition = new Vector3(-160, 0, 0);
            title.transform.localPosition = new Vector3(0, 115, 0);
            des.transform.localScale = new Vector3(30, 30, 1);
            des.transform.localPosition = new Vector3(0, 0, 1);
            GiftItems[0].Icon.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// 初始化购买模板
    /// </summary>
    /// <param name="_giftType">EPayType礼包类型</param>
    /// <param name="isShowItem">true展示道具false展示轮盘</param>
    void InitGift(GameCommon.payType _giftType, bool isShowItem,bool isLackDiamond =false)
    {
        // Must run before changeBtnView, which reads Data.price and may swap Data for another
        // pack.
        Data = GameCommon.getDataByOrder((int)_giftType);
        changeBtnView(isShowItem);

        // Reads Data after changeBtnView. On a ThreeNet package whose price is above
        // MessagePayMaxPrice, the stored order is therefore that of the replacement pack, and
        // checkCountNet later pays this order.
        LDGameState.CurrentOrder = Data.realOrderID;
        // Every case sets the title, text and visible slots through ChangeGiftDisplay, and item
        // cases then fill exactly the slots that call shows. The count strings passed to
        // overrideAtt are later parsed as 16-bit integers by isHasCount.
        switch (_giftType)
        {
            case GameCommon.payType.XinShouLiBao:
                ItemCount = 5;
                if (isShowItem)
                {
                    ChangeGiftDisplay(T.UI("Buy Coal"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), ItemCount);

                }
                else
                {
                    ChangeGiftDisplay(T.UI("Buy Items"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), ItemCount);
                }
                
                GiftItems[0].Icon.atlas = GUI;
            	GiftItems[0].overrideAtt("IronShovel", "1","铁铲", "Iron Shovel",0);
                GiftItems[1].Icon.atlas = GUI;
            	GiftItems[1].overrideAtt("IronAxe", "1","铁斧", "Iron Axe",0);
                GiftItems[2].Icon.atlas = GUI;
            	GiftItems[2].overrideAtt("Bread", "1","面包", "Bread",0);
                GiftItems[3].Icon.atlas = GUI;
            	GiftItems[3].overrideAtt("LootCoal", "5","煤矿石", "Coal Ore",0);
                GiftItems[4].Icon.atlas = GUI;
            	GiftItems[4].overrideAtt("Diamand", "10","钻石", "Diamond",0);

                break;
            case GameCommon.payType.VIP:
                ItemCount = 1;

                // VIP passes 1, so only slot 0 shows. Its count and label are cleared below, which
                // also keeps isHasCount from counting it as a bag item.
                ChangeGiftDisplay("花费"+Data.price+"元获取"+Data.name, "★每日领取海量钻石\n\n★每日领取VIP专属  \n\n★特殊道具购买权限", ItemCount);
                GiftItems[0].Count.text = string.Empty;
                GiftItems[0].Label.text = string.Empty;
                GiftItems[0].Icon.atlas = LDGUI;
                GiftItems[0].Icon.spriteName = "Index_GoldVIP";
                // Applied after ChangeGiftDisplay so the VIP positions override the defaults;
                // OnDisable undoes them.
                CustomVipSize(true);
                break;
            case GameCommon.payType.ZhanShenBaoZang:
                ItemCount = 5;
                if (isShowItem)
                {
                    ChangeGiftDisplay(T.UI("Power shortage"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), ItemCount);
                }
                else
                {
                    ChangeGiftDisplay(T.UI("Buy Items"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), ItemCount);
                }
                
                GiftItems[0].Icon.atlas = GUI;
            	GiftItems[0].overrideAtt("ArmorIron", "1","战士盔甲", "Warrior Armor", 0);
                GiftItems[1].Icon.atlas = GUI;
            	GiftItems[1].overrideAtt("PantsWarrior", "1","战士裤子", "Warrior Pants",0);
                GiftItems[2].Icon.atlas = GUI;
            	GiftItems[2].overrideAtt("BootsWarrior", "1","战士长靴", "Warrior Boots",0);
                GiftItems[3].Icon.atlas = GUI;
            	GiftItems[3].overrideAtt("ShieldSaw", "1","维京盾牌", "Saw Shield", 0);
                GiftItems[4].Icon.atlas = GUI;
            	GiftItems[4].overrideAtt("HelmetIron", "1","骷髅头盔", "Skeletone Helmet",0);
                break;
            case GameCommon.payType.YuanGuYiWu:
                ItemCount = 5;
                if (isShowItem)
                {
                    ChangeGiftDisplay(T.UI("Tool damage"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), ItemCount);
                }
                else
                {
                    ChangeGiftDisplay(T.UI("Buy Items"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), ItemCount);
                }
                
                GiftItems[0].Icon.atlas = GUI;
            	GiftItems[0].overrideAtt("IronHammer", "3","铁锤", "Iron Hammer",0);
                GiftItems[1].Icon.atlas = GUI;
            	GiftItems[1].overrideAtt("Hoe", "3","锄头", "Hoe",0);
                GiftItems[2].Icon.atlas = GUI;
            	GiftItems[2].overrideAtt("IronAxe", "3","铁斧", "Iron Axe",0);
                GiftItems[3].Icon.atlas = GUI;
            	GiftItems[3].overrideAtt("IronShovel", "3","铁铲", "Iron Shovel",0);
                GiftItems[4].Icon.atlas = GUI;
            	GiftItems[4].overrideAtt("IronPickAxe", "3","铁镐", "Iron Dig",0);
                break;
            case GameCommon.payType.GongJiangLiBao:
                // Two-item packs fill slots 1 and 3, the pair that ChangeGiftDisplay shows for a
                // count of 2.
                ItemCount = 2;
                if (isShowItem)
                {
                    ChangeGiftDisplay(T.UI("Equipment damage"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), ItemCount);
                }
                else
                {
                    ChangeGiftDisplay(T.UI("Buy Items"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), ItemCount);
                }
                
                GiftItems[1].Icon.atlas = Blocks;
            	GiftItems[1].overrideAtt("Anvil", "1","砧骨", "Anvil",0);
                GiftItems[3].Icon.atlas = GUI;
            	GiftItems[3].overrideAtt("Hammer", "2","铁锤", "Iron Hammer",0);
                break;
            case GameCommon.payType.ShunYiLiBao:
                ItemCount = 2;
                if (isShowItem)
                {
                    ChangeGiftDisplay(T.UI("Enter new scene"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), ItemCount);
                }
                else
                {
                    ChangeGiftDisplay(T.UI("Buy Items"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), ItemCount);
                }
                
                GiftItems[1].Icon.atlas = Blocks;
            	GiftItems[1].overrideAtt("Bed", "1","床", "Bed",0);
                GiftItems[3].Icon.atlas = GUI;
            	GiftItems[3].overrideAtt("Teleport", "2","传送杖", "Teleport",0);
                break;
            case GameCommon.payType.LangRenShuaGuaiXiang:
                ItemCount = 1;
                // Passes -1 so only the centre slot 2 shows, which is the slot filled below. Here
                // the title gets the cost line and the description gets the usage text.
                ChangeGiftDisplay(string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), T.UI("It can continually refresh the Werewoolf Spawner\nuse only at night"), -1);
                GiftItems[2].Icon.atlas = Blocks;
            	GiftItems[2].overrideAtt("AntiqueSpawner", "1","狼人刷怪箱", "Antique Spawner",27);
                break;
            case GameCommon.payType.HeiLangRenShuaGuaiXiang:
                ItemCount = 1;
                ChangeGiftDisplay(string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), T.UI("It can continually refresh the WerewoolfBlack Spawner\nuse only at night"), -1);
                GiftItems[2].Icon.atlas = Blocks;
            	GiftItems[2].overrideAtt("AntiqueSpawner", "1","黑狼人刷怪箱", "Antique Spawner",0);
                break;
            case GameCommon.payType.PoHuaiZhiWang:
                ItemCount = 1;
                ChangeGiftDisplay(T.UI("Buy Items"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), -1);
                GiftItems[2].Icon.atlas = Blocks;
            	GiftItems[2].overrideAtt("TNT", "1","炸药", "TNT",0);
                break;

            // Diamond packs pass 0 to ChangeGiftDisplay, so no item slot shows.
            case GameCommon.payType.Diamond_100:
            {
                // isLackDiamond changes the title. For the 100, 700 and 2550 packs it also decides
                // whether the first-purchase notice is considered at all.
                if(isLackDiamond)
                {
                    ChangeGiftDisplay(T.UI("Diamond is insufficient"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), 0);
                    //显示首冲
                    int FP = playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_FirstPurchase);

                    // FirstPurchase holds one decimal digit per pack: ones for 100, tens for 700,
                    // hundreds for 2550, and an even digit turns the notice on. With FP = 110, the
                    // ones digit 0 is even, so the 100 pack shows the notice, while the tens digit
                    // 1 is odd, so the 700 pack does not turn it on.
                    if (FP % 2 == 0)
                    {
                        //没有首冲双倍100钻石
                        FP_des.gameObject.SetActive(true);
                    }

                    // The text is set even when the notice stays hidden. An odd digit leaves
                    // FP_des in whatever state it already had.
                    FP_des.text = string.Format(T.UI("Buy first time get {0} more diamonds"), 100);
                }
                else
                {
                    ChangeGiftDisplay(T.UI("Buy Diamonds"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), 0);
                }
                
                break;
            }
            case GameCommon.payType.Diamond_700:
            {
                if(isLackDiamond)
                {
                    ChangeGiftDisplay(T.UI("Diamond is insufficient"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), 0);
                    //显示首冲
                    int FP = playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_FirstPurchase);
                    //第二位010
                    if ((FP / 10) % 2 == 0)
                    {
                        //没有首冲双倍
                        FP_des.gameObject.SetActive(true);
                    }
                    // Here the bonus amount comes from the pack data, whereas the wheel-view
                    // branch in ChangeGiftType writes the fixed 700.
                    FP_des.text = string.Format(T.UI("Buy first time get {0} more diamonds"), Data.diamondCount);
                }
                else
                {
                    ChangeGiftDisplay(T.UI("Buy Diamonds"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), 0);
                }
                
                break;
            }
            case GameCommon.payType.Diamond_2550:
            {
                if(isLackDiamond)
                {
                    ChangeGiftDisplay(T.UI("Diamond is insufficient"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), 0);
                    //显示首冲
                    int FP = playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_FirstPurchase);

                    // Hundreds digit: with FP = 100, (100/100) % 2 is 1, so the notice is not
                    // turned on.
                    if ((FP / 100) % 2 == 0)
                    {
                        //没有首冲双倍
                        FP_des.gameObject.SetActive(true);
                    }
                    FP_des.text = string.Format(T.UI("Buy first time get {0} more diamonds"), Data.diamondCount);
                }
                else
                {
                    ChangeGiftDisplay(T.UI("Buy Diamonds"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), 0);
                }
                
                break;
            }
            case GameCommon.payType.Diamond_300:
            case GameCommon.payType.Diamond_450:
            case GameCommon.payType.Diamond_1650:
            {
                if(isLackDiamond)
                {
                    ChangeGiftDisplay(T.UI("Diamond is insufficient"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), 0);
                }
                else
                {
                    ChangeGiftDisplay(T.UI("Buy Diamonds"), string.Format(T.UI("Cost {0} get {1}"), Data.price, Data.name), 0);
                }
                // These packs have no first-purchase bonus, so the notice is hidden explicitly.
                FP_des.gameObject.SetActive(false);
                break;
            }
            // Unlisted pay types still set Data, the buttons and CurrentOrder above, but leave the
            // title, description and slots from the previous pack.
            default:
                break;
        }
    }

    /// <summary>
    /// Hides every slot first, then shows slots by count. -1 shows slot 2 alone, 2 shows slots 1
    /// and 3, and any other value shows slots 0 to count-1, so 0 shows none and 5 shows all.
    /// </summary>
    void ChangeGiftDisplay( string _title,string _des,int _spriteCount)
    {
        title.text = _title;
        des.text = _des;

        foreach (var item in GiftItems)
        {
            item.gameObject.SetActive(false);
        }

        if (_spriteCount == -1)
        {
            GiftItems[2].gameObject.SetActive(true);
        }
        else if (_spriteCount == 2)
        {
            GiftItems[1].gameObject.SetActive(true);
            GiftItems[3].gameObject.SetActive(true);
        }
        else
        {
            // GiftItems must hold at least _spriteCount entries for this loop.
            for (int i = 0; i < _spriteCount; i++)
            {
                GiftItems[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 改变买东西界面的道具和文字
    /// </summary>
    /// <param name="_giftType">EPayType礼包类型</param>
    /// <param name="isShowItems">调REWARD调true调WHEEL调false</param>
    public void ChangeGiftType(GameCommon.payType _giftType, bool isShowItems =true,bool isLackDiamond=false)
    {
        // InitGift runs first so that Data, CurrentOrder, the texts and button visibility are set
        // before the window is shown.
        InitGift(_giftType, isShowItems,isLackDiamond);
        Inventory.Instance.ShowChargeOptionWindow();
        if (!isShowItems)
        {
            // In this view every slot is hidden again, undoing what InitGift showed, so only the
            // texts and pay buttons remain.
            foreach (var item in GiftItems)
            {
                item.gameObject.SetActive(false);
            }
            if (_giftType == GameCommon.payType.VIP)
            {
                GiftItems[0].gameObject.SetActive(true);
                // Slot 0 is re-shown after the hiding loop and given the VIP layout again.
                CustomVipSize(true);
            }
            else
            {
                //再次更改ddes位置，然后检测是否
                title.transform.localPosition = new Vector3(0, 70, 0);

                // Same digit scheme as InitGift: ones digit for 100, tens for 700, hundreds for
                // 2550, with an even digit meaning the notice is shown.
                int FP = playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_FirstPurchase);

                // Default description position. It is raised to y 20 below only when a notice is
                // shown, leaving room for the notice.
                des.transform.localPosition = new Vector3(0, 0, 0);
                    
                if (_giftType == GameCommon.payType.Diamond_100)
                {
                    if (FP % 2 == 0)
                    {
                        //没有首冲双倍
                        FP_des.gameObject.SetActive(true);
                        // 首冲提示向上移动，不然可能会位移
                        des.transform.localPosition = new Vector3(0, 20, 0);
                        FP_des.text = string.Format(T.UI("Buy first time get {0} more diamonds"),100);
                    }
                    else
                    {
                        des.transform.localPosition = new Vector3(0, 0, 0);
                    }
                }
                if (_giftType == GameCommon.payType.Diamond_700)
                {
                    if ((FP / 10) % 2 == 0)
                    {
                        //没有首冲双倍
                        FP_des.gameObject.SetActive(true);
                        des.transform.localPosition = new Vector3(0, 20, 0);
                        FP_des.text = string.Format(T.UI("Buy first time get {0} more diamonds"), 700);
                    }
                    else
                    {
                        des.transform.localPosition = new Vector3(0, 0, 0);
                    }
                }
                if (_giftType == GameCommon.payType.Diamond_2550)
                {
                    if ((FP / 100) % 2 == 0)
                    {
                        //没有首冲双倍
                        FP_des.gameObject.SetActive(true);
                        des.transform.localPosition = new Vector3(0, 20, 0);
                        FP_des.text = string.Format(T.UI("Buy first time get {0} more diamonds"), 2550);
                    }
                    else
                    {
                        des.transform.localPosition = new Vector3(0, 0, 0);
                    }
                }
                // For these seven channel types the notice is always hidden and the description
                // reset, overriding the pack checks above.
                if (
                        GameCommon.curQDType == EQDTYPE.ET_migu || 
                        GameCommon.curQDType == EQDTYPE.ET_unicom || 
                        GameCommon.curQDType == EQDTYPE.ET_MM ||
                        GameCommon.curQDType == EQDTYPE.ET_egame ||
                        GameCommon.curQDType == EQDTYPE.ET_anzhi ||
                        GameCommon.curQDType == EQDTYPE.ET_leshi ||
                        GameCommon.curQDType == EQDTYPE.ET_jinli)
                    {
                        des.transform.localPosition = new Vector3(0, 0, 0);
                        FP_des.gameObject.SetActive(false);
                    }
            }

            // UIButtonMessage sends the named message to its target, so here both buttons call
            // SDKService's messagePay and netPay directly, without the bag check.
            messagePayBtn.target = SDKService.Instance.gameObject;
            messagePayBtn.functionName = messagePay;

            netPayBtn.target = SDKService.Instance.gameObject;
            netPayBtn.functionName = netPay;
        }
        else
        {
            // Items view: title and text get their positions, and both buttons go through this
            // component's bag check before paying.
            title.transform.localPosition = new Vector3(0, 115, 0);
            des.transform.localPosition = new Vector3(0, 65, 0);

            messagePayBtn.target = gameObject;
            messagePayBtn.functionName = "checkCountMessage";

            netPayBtn.target = gameObject;
            netPayBtn.functionName = "checkCountNet";
        }
    }

    /// <summary>
    /// 计池是否满了
    /// </summary>
    public void checkCountMessage()
    {
        // Pays only when every shown slot fits in the bag; otherwise it shows a red notice for 2
        // seconds.
        if (isHasCount())
        {
            SDKService.Instance.messagePay();
        }
        else
        {
            Notify.Notification("背包空间不足", Color.red, 2f);
        }
    }

    /// <summary>
    /// 计池是否满了
    /// </summary>
    public void checkCountNet()
    {
        if (isHasCount())
        {
            // Pays the order that InitGift stored in LDGameState.CurrentOrder.
            SDKService.Instance.NetPay(LDGameState.CurrentOrder);
        }
        else
        {
            Notify.Notification("背包空间不足", Color.red, 2f);
        }
    }

    /// <summary>
    /// 是否可继续购买
    /// </summary>
    private bool isHasCount()
    {
        // Collects name, count and data for the visible slots only, so hidden slots from another
        // pack are not counted. A slot with no count (the VIP card) takes no room in the bag; any
        // other Count text must parse as a 16-bit integer.
        List<string> _itemName = new List<string>();
        List<int> _itemCount = new List<int>();
        List<byte> _itemData = new List<byte>();
        foreach (var item in GiftItems)
        {
            if (item.gameObject.activeSelf && item.Count.text != string.Empty)
            {
                _itemName.Add(item.getItemEnName());
                _itemCount.Add(System.Convert.ToInt16(item.Count.text));
                _itemData.Add(item.getItemData());
            }
        }
        string[] itemName = _itemName.ToArray();
        int[] itemCount = _itemCount.ToArray();
        byte[] itemData = _itemData.ToArray();
        // The three arrays are index-aligned, so entry i of each describes the same slot.
        return LoadGiftItem.Instance.checkStorage(itemName, itemCount, itemData);

    }

    /// <summary>
    /// 根据当前渠道展示支付按钮 可展示 免费道具(一键购买) 轮盘上的付费按钮(任意两个)
    /// </summary>
    private void changeBtnView(bool isShowItems)
    {

        // OnePayBtn targets SDKService in the diamond/wheel view and this component in the items
        // view. Its function name is chosen per package type below.
        if (!isShowItems)
        {
            //如果是钻石界面
            OnePayBtn.target = SDKService.Instance.gameObject; ;
        }
        else
        {
            OnePayBtn.target = gameObject;
        }
        // Branches on package type. A type matching none of the three leaves button visibility and
        // function names as they were.
        if (GameCommon.quDaoID == PackageType.ThreeNet)   //2D渠道 有易接
        {
            // Prices are strings compared as doubles. Above the limit, Data is replaced with
            // GameCommon.getDataByRMB(limit), and InitGift then uses that pack's order ID.
            if (System.Convert.ToDouble(Data.price) > System.Convert.ToDouble(GameCommon.MessagePayMaxPrice))
                Data = GameCommon.getDataByRMB(GameCommon.MessagePayMaxPrice);
            if (!isShowItems)
            {
                OnePayBtn.functionName = messagePay;
            }
            else
            {
                OnePayBtn.functionName = "checkCountMessage";
            }

            // These seven channel types get one combined button; the others get the message and
            // net buttons side by side.
            if (
                GameCommon.curQDType == EQDTYPE.ET_migu ||
                GameCommon.curQDType == EQDTYPE.ET_unicom ||
                GameCommon.curQDType == EQDTYPE.ET_MM ||
                GameCommon.curQDType == EQDTYPE.ET_egame ||
                GameCommon.curQDType == EQDTYPE.ET_anzhi ||
                GameCommon.curQDType == EQDTYPE.ET_leshi ||
                GameCommon.curQDType == EQDTYPE.ET_jinli
                )
            {
                messagePayBtn.gameObject.SetActive(false);
                netPayBtn.gameObject.SetActive(false);
                OnePayBtn.gameObject.SetActive(true);
            }
            else
            {
                OnePayBtn.gameObject.SetActive(false);
                messagePayBtn.gameObject.SetActive(true);
                netPayBtn.gameObject.SetActive(true);

                // Fixed positions and scale for the two-button layout; the ThreeNet_And_QD branch
                // sets the same values.
                messagePayBtn.gameObject.transform.localPosition = new Vector3(1.72f, -0.002f, 0f);
                messagePayBtn.gameObject.transform.localScale = new Vector3(0.003f, 0.003f, 0.003f);
                netPayBtn.gameObject.transform.localPosition = new Vector3(0.5f, 0.03241228f, 0f);
            }
        }
        else if (GameCommon.quDaoID == PackageType.ThreeNet_And_QD)  //3D 渠道 有易接
        {
            // Here the price is parsed as a 16-bit integer. Above the limit, only net pay is
            // offered through the single button; at or below it, both buttons show.
            if (System.Convert.ToInt16(Data.price) > GameCommon.MessagePayMaxPrice)
            {
                messagePayBtn.gameObject.SetActive(false);
                netPayBtn.gameObject.SetActive(false);
                OnePayBtn.gameObject.SetActive(true);
                if (!isShowItems)
                {
                    OnePayBtn.functionName = netPay;
                }
                else
                {
                    OnePayBtn.functionName = "checkCountNet";
                }
            }
            else
            {
                // OnePayBtn.functionName is left unchanged here because the button is hidden.
                OnePayBtn.gameObject.SetActive(false);
                messagePayBtn.gameObject.SetActive(true);
                netPayBtn.gameObject.SetActive(true);
                

                messagePayBtn.gameObject.transform.localPosition = new Vector3(1.72f, -0.002f, 0f);
                messagePayBtn.gameObject.transform.localScale = new Vector3(0.003f, 0.003f, 0.003f);
                netPayBtn.gameObject.transform.localPosition = new Vector3(0.5f, 0.03241228f, 0f);
            }
        }
        else if (GameCommon.quDaoID == PackageType.QD)  //QD渠道 没有易接
        {
            // Without the message-pay path, only the single net-pay button is offered.
            messagePayBtn.gameObject.SetActive(false);
            netPayBtn.gameObject.SetActive(false);
            OnePayBtn.gameObject.SetActive(true);
            if (!isShowItems)
            {
                OnePayBtn.functionName = netPay;
            }
            else
            {
                OnePayBtn.functionName = "checkCountNet";
            }
        }

        // Only these two channel types relabel the single button; for the others OnePayLab keeps
        // its text.
        bool isEgameOrMM = false;
        if (GameCommon.curQDType == EQDTYPE.ET_egame  ||
            GameCommon.curQDType == EQDTYPE.ET_MM )
        {
            isEgameOrMM = true;

        }
        if (isEgameOrMM)
        {
            OnePayLab.text = "购买";
        }
        
    }

    public UIButtonMessage messagePayBtn;
    public UIButtonMessage netPayBtn;
    public UIButtonMessage OnePayBtn;
    public UILabel OnePayLab;
    public UILabel FP_des;
    /// <summary>
    /// Names of methods on SDKService's game object, sent by UIButtonMessage; they must match those
    /// method names exactly.
    /// </summary>
    const string messagePay = "messagePay";
    const string netPay = "netPay";
}
