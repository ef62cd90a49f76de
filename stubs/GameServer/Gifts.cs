// Game server stand-in, gifts: the gift codes (each gives its awards once and is refused when unknown or used), the
// diamond coupons, the daily and VIP sign-in awards with the log of what each account took on which day, and the
// special gifts, each claimed once by an account. Codes, coupons and special gifts are the ones made on this server
// (AddGiftCode, AddCoupon, AddSpecialGift), by a test or from giftcodes.txt in the server's folder.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    /// <summary>
    /// Keeps its gift data in fields of ServerState and serves it through the handlers Map
    /// registers, each of which works under state.sync; Map loads giftcodes.txt once before it
    /// registers them. Sign-in days and award logs go by Clock.Now, so the clock offset moves them:
    /// an account whose first daily request was nine days ago is on day (9 % 7) + 1 = 3. Each award
    /// taken is logged as that day's "yyyy-MM-dd" string under "userId/type". A special gift is
    /// offered until the account claims it by its awardId, and then the next gift it has not
    /// claimed is offered, in the order the gifts were added.
    /// </summary>
    public class SpecialGift
    {
        public string awardId;
        public string title;
        public string des;
        public List<KeyValuePair<string, int>> items = new List<KeyValuePair<string, int>>();
        public readonly HashSet<string> claimedBy = new HashSet<string>();
    }

    public partial class ServerState
    {
        /// <summary>Each gift code's awards as the game reads them ("x|short name|count").</summary>
        public readonly Dictionary<string, List<string>> giftCodes = new Dictionary<string, List<string>>();
        public readonly HashSet<string> usedGiftCodes = new HashSet<string>();

        /// <summary>Each coupon's diamonds; a redeemed coupon is removed.</summary>
        public readonly Dictionary<string, int> coupons = new Dictionary<string, int>();

        /// <summary>The days ("yyyy-MM-dd") each account took its daily (type 1) and VIP (type 2) award, by "userId/type".</summary>
        public readonly Dictionary<string, List<string>> awardLogs = new Dictionary<string, List<string>>();

        /// <summary>The day each account first asked for its daily awards: day 1 of its seven-day cycle.</summary>
        public readonly Dictionary<string, DateTime> signInStart = new Dictionary<string, DateTime>();

        public readonly List<SpecialGift> specialGifts = new List<SpecialGift>();

        /// <summary>A code giving items by their short names (DictionaryManager.localEnName) and counts: "zs", 50, "pg", 3.</summary>
        public void AddGiftCode(string code, params object[] shortNamesAndCounts)
        {
            lock (sync)
            {
                List<string> awards = new List<string>();
                for (int i = 0; i + 1 < shortNamesAndCounts.Length; i += 2)
                    awards.Add((awards.Count + 1) + "|" + shortNamesAndCounts[i] + "|" + shortNamesAndCounts[i + 1]);
                giftCodes[code] = awards;
            }
        }

        public void AddCoupon(string code, int diamonds)
        {
            lock (sync) coupons[code] = diamonds;
        }

        public SpecialGift AddSpecialGift(string title, string des, params object[] namesAndAmounts)
        {
            lock (sync)
            {
                SpecialGift gift = new SpecialGift();
                gift.awardId = (specialGifts.Count + 1).ToString();
                gift.title = title;
                gift.des = des;
                for (int i = 0; i + 1 < namesAndAmounts.Length; i += 2)
                    gift.items.Add(new KeyValuePair<string, int>((string)namesAndAmounts[i], Convert.ToInt32(namesAndAmounts[i + 1])));
                specialGifts.Add(gift);
                return gift;
            }
        }

        /// <summary>Lines "code <code> <short name> <count> ...", "coupon <code> <diamonds>" and
        /// "special <title>|<text>|<item name> <count> ..." (a special gift).</summary>
        public void LoadGiftCodes()
        {
            string file = Path.Combine(folder, "giftcodes.txt");
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string[] fields = line.Split('|');
                if (parts.Length > 0 && parts[0] == "special" && fields.Length == 3)
                    AddSpecialGift(fields[0].Trim().Substring(7).Trim(), fields[1].Trim(), fields[2].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
                else if (parts.Length == 3 && parts[0] == "coupon") AddCoupon(parts[1], int.Parse(parts[2]));
                else if (parts.Length >= 4 && parts[0] == "code")
                {
                    object[] awards = new object[parts.Length - 2];
                    Array.Copy(parts, 2, awards, 0, awards.Length);
                    AddGiftCode(parts[1], awards);
                }
            }
        }
    }

    public static class Gifts
    {
        // The answers LDExchange tells apart.
        const int CodeSuccess = 1;
        const int CodeUnknown = 3;
        const int CodeUsed = 4;
        // The award log's answer for an award already taken today (GiftInventory).
        const int AlreadyTaken = 10003;
        const int CycleDays = 7;

        public static void Map(WebApplication app, ServerState state)
        {
            string awards = GameServerHost.Root + "/awards/";
            lock (state.sync) state.LoadGiftCodes();

            app.MapGet(GameServerHost.Root + "/key/checkCDKey.html", delegate()
            {
                return Results.Json(new { result = 1 });
            });

            app.MapGet(GameServerHost.Root + "/key/useCDKey.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    string code = GameServerHost.Param(request, "GiftCode") ?? "";
                    List<string> items;
                    // Dictionaries keep the capitalised names the game reads.
                    Dictionary<string, object> answer = new Dictionary<string, object>();
                    answer["Code"] = CodeSuccess;
                    if (!state.giftCodes.TryGetValue(code, out items)) answer["Code"] = CodeUnknown;
                    else if (!state.usedGiftCodes.Add(code)) answer["Code"] = CodeUsed;
                    else
                    {
                        List<object> list = new List<object>();
                        foreach (string item in items)
                        {
                            Dictionary<string, object> award = new Dictionary<string, object>();
                            award["Award"] = item;
                            list.Add(award);
                        }
                        answer["Awards"] = list;
                    }
                    return Results.Json(answer);
                }
            });

            // The coupon service's address reaches this server through the proxy like the game's own.
            app.MapPost("/api/diamond/{code}/redeem", delegate(string code)
            {
                lock (state.sync)
                {
                    int amount;
                    if (!state.coupons.TryGetValue(code, out amount)) amount = 0;
                    state.coupons.Remove(code);
                    return Results.Json(new { amount = amount });
                }
            });

            app.MapGet(awards + "getDailyAwardsInfo.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    string userId = GameServerHost.Param(request, "userId") ?? "";
                    if (state.Find(userId) == null) return Results.Json(new { result = 0 });
                    DateTime today = Clock.Now().Date;
                    DateTime start;
                    if (!state.signInStart.TryGetValue(userId, out start))
                    {
                        start = today;
                        state.signInStart[userId] = start;
                    }
                    int normalDay = (today - start).Days % CycleDays + 1;
                    DateTime until;
                    bool vip = state.vipUntil.TryGetValue(userId, out until) && until > Clock.Now();
                    int vipDay = vip ? (today - until.AddDays(-30).Date).Days + 1 : 0;
                    int awardState = 0;
                    if (TakenToday(state, userId, 2)) awardState = 2;
                    else if (TakenToday(state, userId, 1)) awardState = 1;
                    List<object> normal = new List<object>();
                    for (int i = 0; i < CycleDays * 2; i++)
                    {
                        int day = i / 2 + 1;
                        // Each day gives diamonds and an item: more diamonds as the days go on.
                        if (i % 2 == 0) normal.Add(Award("Diamond", 5 * day, day == normalDay, day));
                        else normal.Add(Award(day % 2 == 0 ? "Bread" : "Apple", day, day == normalDay, day));
                    }
                    List<object> vipAwards = new List<object>();
                    vipAwards.Add(Award("Diamond", 20, true, vipDay));
                    vipAwards.Add(Award("Torch", 10, true, vipDay));
                    return Results.Json(new { result = 1, vip = vip ? 1 : 0, normalDay = normalDay, vipDay = vipDay, awardState = awardState,
                        normalAwards = normal, vipAwards = vipAwards });
                }
            });

            app.MapGet(awards + "addAwardLog.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    string userId = GameServerHost.Param(request, "userId") ?? "";
                    int type;
                    if (state.Find(userId) == null || !int.TryParse(GameServerHost.Param(request, "awardType"), out type)) return Results.Json(new { result = 0 });
                    if (TakenToday(state, userId, type)) return Results.Json(new { result = AlreadyTaken });
                    List<string> days;
                    if (!state.awardLogs.TryGetValue(userId + "/" + type, out days))
                    {
                        days = new List<string>();
                        state.awardLogs[userId + "/" + type] = days;
                    }
                    days.Add(Clock.Now().ToString("yyyy-MM-dd"));
                    return Results.Json(new { result = 1 });
                }
            });

            app.MapGet(awards + "getSpecialAward.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    string userId = GameServerHost.Param(request, "userId") ?? "";
                    foreach (SpecialGift gift in state.specialGifts)
                    {
                        if (gift.claimedBy.Contains(userId)) continue;
                        List<object> items = new List<object>();
                        foreach (KeyValuePair<string, int> item in gift.items) items.Add(new { name = item.Key, amount = item.Value });
                        return Results.Json(new { result = 1, awardId = gift.awardId, title = gift.title, des = gift.des, awardItem = items });
                    }
                    return Results.Json(new { result = 0 });
                }
            });

            app.MapGet(awards + "addSpecialAwardLog.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    string userId = GameServerHost.Param(request, "userId") ?? "";
                    string awardId = GameServerHost.Param(request, "awardId");
                    foreach (SpecialGift gift in state.specialGifts)
                    {
                        if (gift.awardId == awardId && state.Find(userId) != null && gift.claimedBy.Add(userId)) return Results.Json(new { result = 1 });
                    }
                    return Results.Json(new { result = 0 });
                }
            });
        }

        static bool TakenToday(ServerState state, string userId, int type)
        {
            List<string> days;
            return state.awardLogs.TryGetValue(userId + "/" + type, out days) && days.Contains(Clock.Now().ToString("yyyy-MM-dd"));
        }

        static object Award(string itemName, int count, bool isTodayAward, int day)
        {
            return new { itemName = itemName, count = count, isTodayAward = isTodayAward, day = day };
        }
    }
}
