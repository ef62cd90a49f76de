// Game server stand-in, billing: trades (a trade number for each order a player starts), the delivery of a paid
// trade and its log, the paid trades not yet delivered, the VIP bought with a trade, and each account's diamond
// ledger. Nothing is paid here by itself: a trade is paid only when the payment channel's notice reaches the server,
// which on this machine only a test gives (PayTrade).
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public class Trade
    {
        public string tradeId;
        public string userId;
        public int orderId;
        public int channel;
        public bool paid;
        public bool delivered;
    }

    public partial class ServerState
    {
        public readonly Dictionary<string, Trade> trades = new Dictionary<string, Trade>();

        /// <summary>The end of each account's VIP, set by a VIP trade.</summary>
        public readonly Dictionary<string, DateTime> vipUntil = new Dictionary<string, DateTime>();

        /// <summary>Each account's diamond ledger uploads: the balance sent and the changes ("c_value_time,...").</summary>
        public readonly Dictionary<string, List<string>> diamondLedgers = new Dictionary<string, List<string>>();

        int nextTrade = 1;

        /// <summary>The payment channel's notice that the trade was paid; false for a trade the server never gave out.</summary>
        public bool PayTrade(string tradeId)
        {
            lock (sync)
            {
                Trade trade;
                if (!trades.TryGetValue(tradeId, out trade)) return false;
                trade.paid = true;
                return true;
            }
        }

        public Trade NewTrade(string userId, int orderId, int channel)
        {
            Trade trade = new Trade();
            trade.tradeId = "T" + DateTime.Now.ToString("yyyyMMddHHmmss") + (nextTrade++).ToString("D4");
            trade.userId = userId;
            trade.orderId = orderId;
            trade.channel = channel;
            trades[trade.tradeId] = trade;
            return trade;
        }
    }

    public static class Trades
    {
        // The result codes LDIAP tells apart: 1 paid, -1 no such (open) order, anything else not paid yet.
        const int Paid = 1;
        const int NoOrder = -1;
        const int NotPaid = 0;
        // The order number of the VIP card (GameCommon.payType.VIP).
        const int VipOrder = 6;

        public static void Map(WebApplication app, ServerState state)
        {
            string billing = GameServerHost.Root + "/billing/";

            app.MapPost(billing + "getTradeIdWithChannelAndType.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    Trade trade = state.NewTrade(GameServerHost.Param(request, "userId"), Number(request, "orderId"), Number(request, "channel"));
                    return Results.Json(new { result = Paid, tradeId = trade.tradeId });
                }
            });

            app.MapPost(billing + "getTradeItemsWithChannel.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    Trade trade = Find(state, request);
                    if (trade == null || trade.delivered) return Results.Json(new { result = NoOrder });
                    if (!trade.paid) return Results.Json(new { result = NotPaid });
                    return Results.Json(new { result = Paid, orderId = trade.orderId });
                }
            });

            app.MapGet(billing + "addTradeItemsLog.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    Trade trade = Find(state, request);
                    if (trade == null || !trade.paid) return Results.Json(new { result = NoOrder });
                    trade.delivered = true;
                    return Results.Json(new { result = Paid });
                }
            });

            app.MapPost(billing + "getUnfinishedOrders.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    string userId = GameServerHost.Param(request, "userId");
                    List<object> list = new List<object>();
                    foreach (Trade trade in state.trades.Values)
                    {
                        if (trade.userId == userId && trade.paid && !trade.delivered)
                            list.Add(new { tradeId = trade.tradeId, orderId = trade.orderId, channel = trade.channel });
                    }
                    return Results.Json(new { result = Paid, list = list });
                }
            });

            app.MapPost(billing + "addDiamondChangeLog.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    string userId = GameServerHost.Param(request, "userId") ?? "";
                    List<string> ledger;
                    if (!state.diamondLedgers.TryGetValue(userId, out ledger))
                    {
                        ledger = new List<string>();
                        state.diamondLedgers[userId] = ledger;
                    }
                    ledger.Add(GameServerHost.Param(request, "amount") + ":" + GameServerHost.Param(request, "detail"));
                    return Results.Json(new { result = Paid });
                }
            });

            // The VIP is set by the trade that paid for it (the game sends the trade number as orderId).
            app.MapPost(GameServerHost.Root + "/awards/setPay.html", delegate(HttpRequest request)
            {
                lock (state.sync)
                {
                    Trade trade;
                    if (!state.trades.TryGetValue(GameServerHost.Param(request, "orderId") ?? "", out trade) || !trade.paid || trade.orderId != VipOrder)
                        return Results.Json(new { result = NotPaid });
                    DateTime from;
                    if (!state.vipUntil.TryGetValue(trade.userId, out from) || from < DateTime.Now) from = DateTime.Now;
                    state.vipUntil[trade.userId] = from.AddDays(30);
                    return Results.Json(new { result = Paid });
                }
            });
        }

        /// <summary>The trade named in the request, if it is the requesting account's.</summary>
        static Trade Find(ServerState state, HttpRequest request)
        {
            Trade trade;
            if (!state.trades.TryGetValue(GameServerHost.Param(request, "tradeId") ?? "", out trade)) return null;
            return trade.userId == GameServerHost.Param(request, "userId") ? trade : null;
        }

        static int Number(HttpRequest request, string name)
        {
            int value;
            return int.TryParse(GameServerHost.Param(request, name), out value) ? value : 0;
        }
    }
}
