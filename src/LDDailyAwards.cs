/*
 * Holds static daily-award state: a valid flag and the current VIP and normal day counters. It
 * also defines an award entry type that stores item name, count, today flag and day, read back
 * through getters.
 */
using UnityEngine;

public class LDDailyAwards {
    /// <summary>
    /// Starts false and is read and written through Valid.
    /// </summary>
    private static bool valid = false;

    public static bool Valid
    {
        get { return LDDailyAwards.valid; }
        set { LDDailyAwards.valid = value; }
    }

    /// <summary>
    /// 当前是第几天，从签到到领取奖励没有日期变更等意外
    /// </summary>
    public static int currentVIPDay;
    public static int currentNormalDay;

     /// <summary>
     /// Fields are set only by the constructor, so an entry does not change after creation;
     /// default(awardItem) has a null name and zero values.
     /// </summary>
     public struct awardItem
    {
         string itemName;
         int count;
         bool isTodayAward;
         int day;
        public awardItem(string _itemName, int _count, bool _isTodayAward, int _day)
        {
            itemName = _itemName;
            count = _count;
            isTodayAward = _isTodayAward;
            day = _day;
        }

        public string getItemName()
        {
            return itemName;

        }
        public int getCount()
        {
            return count;

        }
        public bool getIsTodayAward()
        {
            return isTodayAward;

        }
        public int getDay()
        {

            return day;
        }
    }


}
