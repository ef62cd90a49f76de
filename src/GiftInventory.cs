/*
 * Shows the daily sign-in rewards in a normal table and a VIP table and lets the player claim
 * today's entries. InitData hands the award lists to Activate, which updates the comma-separated
 * sign-in record in PlayerPrefs, fills each slot and enables or disables the claim button through
 * checkRecived. A click goes through Receive and CollectAwards, which check that a gift is open
 * and the bag has room before the claim is logged on the server. Only a reply of 1 reaches
 * GetRewards, which grants the items and stores the claim time under giftKey or vipgiftKey.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftInventory : BaseWindow
{
    Inventory settings;
    private List<AwardItem> normalAwardItemList = new List<AwardItem>();
    private List<AwardItem> vipAwardItemList = new List<AwardItem>();

    public GameObject BuyVIPButton;
    public GameObject ReciveButton;
    public UILabel ReciveButtonLabel;
    public Transform NormalTable;
    public Transform VIPTable;
    public UIDraggablePanel _UIDraggablePanel;
    public UILabel vipDaysLabel;
    InventoryCollector collector;
    /// <summary>
    /// PlayerPrefs keys under which SetGiftDate stores the time of the last normal and VIP claim;
    /// the NewDay checks below are given the same keys.
    /// </summary>
    string giftKey = PlayerPrefEnums.GiftDate.ToString();
    string vipgiftKey = PlayerPrefEnums.vipGiftDate.ToString();

    public UISprite moveLeft;
    public UISprite moveRight;

    static GiftInventory _instance;
    public static GiftInventory Instance { get { return _instance; } }

    void Init()
    {
        settings = Inventory.Instance;
        _instance = this;

        // The receive button's handler is replaced with Receive, while closeWindow is added to
        // whatever the VIP button already has.
        UIEventListener.Get(ReciveButton.gameObject).onClick = Receive;
        UIEventListener.Get(BuyVIPButton.gameObject).onClick += closeWindow;

        collector = PlayingMobileSceneObject.Instance.collector;
    }
    void Awake()
    {
        // Init runs before BaseWindow's Awake, so the instance, the collector and both click
        // handlers are already set when it runs.
        Init();
        base.Awake();
    }

    public void InitData(List<LDDailyAwards.awardItem> nornalAwards, List<LDDailyAwards.awardItem> vipAwards , int state = 0) {
        Activate(nornalAwards, vipAwards, state);
    }

    void SetGiftDate(System.DateTime dt,string key)
    {
        PlayerPrefs.SetString(key, dt.ToString());
        PlayerPrefs.Save();
    }

    void Activate(List<LDDailyAwards.awardItem> nornalAwards, List<LDDailyAwards.awardItem> vipAwards, int state)
    {

        normalAwardItemList.Clear();
        vipAwardItemList.Clear();

        // The record is a comma-separated list of signed day numbers; an empty record splits into
        // one empty string, which is removed so the list is truly empty.
        List<string> dailySignInfo = new List<string>(playerPrefManager.getStringData(PlayerPrefEnums.PlayerPref_DailyRewardInfo,string.Empty).Split(','));
        if(string.IsNullOrEmpty(dailySignInfo[0])) {
            dailySignInfo.Clear();
        }

        // If the last stored day is past the current day, the cycle has restarted and the saved
        // record is reset to "0"; the list in memory is cleared with it, so the old cycle's days
        // neither show as signed nor keep today from being added.
        if(dailySignInfo.Count > 0 && int.Parse(dailySignInfo[dailySignInfo.Count - 1]) > LDDailyAwards.currentNormalDay){
            playerPrefManager.saveStringData(PlayerPrefEnums.PlayerPref_DailyRewardInfo, "0");
            dailySignInfo.Clear();
        }
        // With a positive state, today is added unless already present, so a record "1,3" on day 5
        // becomes "1,3,5"; a state of 0 leaves the record as it is.
        if(!dailySignInfo.Contains(LDDailyAwards.currentNormalDay + string.Empty) && state > 0) {
            dailySignInfo.Add(LDDailyAwards.currentNormalDay + string.Empty);
            string tempDailySignInfo = playerPrefManager.getStringData(PlayerPrefEnums.PlayerPref_DailyRewardInfo,string.Empty);
            tempDailySignInfo += "," + LDDailyAwards.currentNormalDay;
            playerPrefManager.saveStringData(PlayerPrefEnums.PlayerPref_DailyRewardInfo,tempDailySignInfo.TrimStart(','));
        }

        // Each child of NormalTable takes the award at the same index, so nornalAwards needs at
        // least as many entries as the table has children.
        for(int i = 0; i < NormalTable.childCount; i++) {
            AwardItem award = NormalTable.GetChild(i).GetComponent<AwardItem>();
            InvDatabase.GameItem gItem = new InvDatabase.GameItem();
            gItem.name = nornalAwards[i].getItemName();
            gItem.count = nornalAwards[i].getCount();

            // Slot state is 1 for a signed day, -1 for a past day left unsigned, and 0 for today
            // or a later day.
            int slotState = 0;
            if(dailySignInfo.Contains(nornalAwards[i].getDay().ToString())) {
                slotState = 1;
            }else if(LDDailyAwards.currentNormalDay > nornalAwards[i].getDay()){
                slotState = -1;
            }

            string dayState = string.Empty;
            // Only even indexes get a label; index 4 shows "Day 3", unless it is today, which
            // shows "Today" and scrolls the panel to it.
            if((i+1) % 2 != 0) {
                if(LDDailyAwards.currentNormalDay == nornalAwards[i].getDay()) {
                    dayState = "Today";
                    StartCoroutine(setFocus(i));
                } else {
                    dayState = string.Format(T.translate(default(SheetTitle), "Day {0}"), (i / 2 + 1));
                }
            }

            award.Init(InvDatabase.CreateItem(gItem), nornalAwards[i].getIsTodayAward(), slotState,nornalAwards[i].getDay() , dayState);

            normalAwardItemList.Add(award);
        }


        for(int i = 0; i < VIPTable.childCount; i++) {
            AwardItem award = VIPTable.GetChild(i).GetComponent<AwardItem>();
            InvDatabase.GameItem gItem = new InvDatabase.GameItem();
            gItem.name = vipAwards[i].getItemName();
            gItem.count = vipAwards[i].getCount();
            // Every VIP slot gets the same state: 0 while NewDay reports a new day for the VIP
            // key, 1 otherwise.
            award.Init(InvDatabase.CreateItem(gItem), vipAwards[i].getIsTodayAward(), LDUtil.instance.NewDay(vipgiftKey)?0:1, vipAwards[i].getDay(), "VIP");

            vipAwardItemList.Add(award);
        }

        // The VIP day label and the hidden buy button apply only to a VIP on day 1 to 30; anything
        // else shows "get more" and the buy button.
        if(LDGameState.VIP && LDDailyAwards.currentVIPDay > 0 && LDDailyAwards.currentVIPDay < 31) {
            vipDaysLabel.text = string.Format(T.UI("VIP Day {0}"),LDDailyAwards.currentVIPDay);
            BuyVIPButton.SetActive(false);
        } else {
            vipDaysLabel.text = "get more";

            BuyVIPButton.SetActive(true);
        }

        // When nothing can be claimed, the button's collider is turned off so it takes no clicks.
        if(!checkRecived(state)) {
            ReciveButton.collider.enabled = false;
            ReciveButtonLabel.text = "Has received";
        } else {
            ReciveButton.collider.enabled = true;
            ReciveButtonLabel.text = "Get";
        }
    }

    System.Collections.IEnumerator setFocus(int todayIndex) {
        // Waiting to the end of the frame lets the slots set up in Activate be laid out before the
        // panel is moved.
        yield return new WaitForEndOfFrame();

        // Indexes up to 7 scroll the panel to its start (0); higher ones scroll it to its end (1).
        float value = 0;
        if(todayIndex <= 7) {
            value = 0;
        } else {
            value = 1;
        }
        _UIDraggablePanel.SetDragAmount(value, 0f, false);
        _UIDraggablePanel.onDragFinished += dragPanelFinished;
        // Called once directly so the arrows match the new position before any drag.
        dragPanelFinished();
    }

    void dragPanelFinished()
    {
        if (_UIDraggablePanel.shouldMoveLeft())
        {
            moveLeft.enabled = true;
        }
        else
        {
            moveLeft.enabled = false;
        }
        if (_UIDraggablePanel.shouldMoveRight())
        {
            moveRight.enabled = true;
        }
        else
        {
            moveRight.enabled = false;
        }
    }
    /// <summary>
    /// The window closes right after the claim request is sent, without waiting for the reply
    /// handled in addAwardLogResult.
    /// </summary>
    public void Receive(GameObject go)
    {
        if (LDGameState.hasGetServerTime)
        {
            CollectAwards();
        }
        else
        {
            Notify.Notification(T.UI("Please connect to the network"), Color.red, 2f);
        }
        closeWindow(null);
    }

    /// <summary>
    /// True when at least one gift is open: the normal one needs a new day and state 0, the VIP one
    /// needs VIP status, a new VIP day and a state other than 2. Only whether the sum is zero
    /// matters; state 2 with both days new gives false.
    /// </summary>
    bool checkRecived(int state = 0)
    {
        int claimWeight = 0;
        if(LDUtil.instance.NewDay(giftKey) && state == 0) {
            claimWeight += 2;
        }

        if(LDGameState.VIP && LDUtil.instance.NewDay(vipgiftKey) && state != 2) {
            claimWeight += 3;
        }

        if(claimWeight == 0) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Counts the bag slots today's claimable awards need; Diamonds go to the diamond balance and
    /// need none, so a normal sword and a VIP Diamond need one slot.
    /// </summary>
    bool checkBagCount()
    {
        int neededSlots = 0;

        int nomalPropCount = 0;
        int vipPropCount = 0;

        for(int i = 0; i < normalAwardItemList.Count; i++) {

            if(!normalAwardItemList[i].isTodayAward) continue;
            if(normalAwardItemList[i].gameItem.name != "Diamond") {
                nomalPropCount++;
            }
        }


        for(int i = 0; i < vipAwardItemList.Count; i++) {
            if(!vipAwardItemList[i].isTodayAward) continue;
            if(vipAwardItemList[i].gameItem.name != "Diamond") {
                vipPropCount++;
            }
        }

        if(LDUtil.instance.NewDay(giftKey)) {
            neededSlots += nomalPropCount;
        }

        if(LDGameState.VIP && LDUtil.instance.NewDay(vipgiftKey)) {
            neededSlots += vipPropCount;
        }
        return collector.EmptyCount() >= neededSlots;
    }

    private void CollectAwards()
    {
        // Checked with state 0, so the normal gift counts whenever its day is new.
        if(!checkRecived(0)) {
            Notify.Notification(T.UI("Has received"), Color.red, 2f);
            return;
        }

        if(!checkBagCount()) {
            Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2f);
            return;
        }

        // The log type is 2 for a VIP and 1 otherwise; the reply arrives in addAwardLogResult.
        AccountSystem.GetInstance().addAwardLog(LDGameState.VIP? 2 : 1, addAwardLogResult);

    }

    void addAwardLogResult(System.Collections.Generic.Dictionary<string, object> table) {

        // 1 grants the rewards, 10003 means the server already holds this claim, and any other
        // value is shown as a network error.
        if(System.Convert.ToInt32(table["result"]) == 1) {
            GetRewards();
        } else if(System.Convert.ToInt32(table["result"]) == 10003) {
            Notify.Notification(T.UI("You had get the award"), Color.red, 2f);
        } else {
            Notify.Notification(T.UI("Network connection exception, please try again later"), Color.red, 2f);
        }
    }

    void GetRewards()
    {
        // Each part is granted only if its day is still new, so a VIP whose normal gift was
        // already claimed gets only the VIP part.
        if(LDUtil.instance.NewDay(giftKey)) {

            int signedDay = -1;

            for(int i = 0; i < normalAwardItemList.Count; i++) {

                // Only today's entries are granted: Diamonds are added to the balance and recorded
                // in DiamondDataPrefs, other items go to the bag, and one that does not fit gives
                // a notice instead.
                if(!normalAwardItemList[i].isTodayAward) continue;
                if(normalAwardItemList[i].gameItem.name == "Diamond") {
                    DiamondManager.Award(normalAwardItemList[i].gameItem.stackCount);
                    DiamondDataPrefs.GetInstance().awardDiamond(normalAwardItemList[i].gameItem.stackCount, System.DateTime.Now.ToString());
                } else {
                    if(collector.CanCollect(normalAwardItemList[i].gameItem)) {
                        collector.Collect(normalAwardItemList[i].gameItem);

                    } else {
                        Notify.Notification(T.Items("Collect_Failed", normalAwardItemList[i].gameItem.stackCount.ToString(), normalAwardItemList[i].gameItem.itemName), Color.white, 2f);
                    }
                }

                // Keeps the day of the last today-entry; if none is marked today, -1 is appended
                // to the record.
                signedDay = normalAwardItemList[i].today;
            }

            string dailySignInfo = playerPrefManager.getStringData(PlayerPrefEnums.PlayerPref_DailyRewardInfo,string.Empty);
            dailySignInfo += "," + signedDay;
            playerPrefManager.saveStringData(PlayerPrefEnums.PlayerPref_DailyRewardInfo,
                dailySignInfo.TrimStart(','));

            // Storing the claim time under giftKey is what the NewDay checks on that key are given
            // afterwards.
            SetGiftDate(LDUtil.GetCurrentTime(), giftKey);
        }

        if(LDGameState.VIP && LDUtil.instance.NewDay(vipgiftKey)) {

            for(int i = 0; i < vipAwardItemList.Count; i++) {
                if(!vipAwardItemList[i].isTodayAward) continue;
                if(vipAwardItemList[i].gameItem.name == "Diamond") {
                    DiamondManager.Award(vipAwardItemList[i].gameItem.stackCount);
                    DiamondDataPrefs.GetInstance().awardDiamond(vipAwardItemList[i].gameItem.stackCount, System.DateTime.Now.ToString());
                } else {
                    if(collector.CanCollect(vipAwardItemList[i].gameItem)) {
                        collector.Collect(vipAwardItemList[i].gameItem);

                    } else {
                        Notify.Notification(T.Items("Collect_Failed", vipAwardItemList[i].gameItem.stackCount.ToString(), vipAwardItemList[i].gameItem.itemName), Color.white, 2f);
                    }
                }
            }


            SetGiftDate(LDUtil.GetCurrentTime(), vipgiftKey);
        }

        UmengStatistics.SignInEvent();

        Notify.Notification(T.UI("Get Success"), Color.green, 2f);
    }

    [System.Serializable]
    public class UIitem
    {
        public UISlicedSprite icon;
        public UILabel count;
        public UILabel itemName;
        public RecipeItemClick itemClick;
    }
}
