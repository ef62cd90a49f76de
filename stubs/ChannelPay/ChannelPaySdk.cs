// Stand-in for the channel payment SDK that SDKService hands orders to (online and carrier SMS billing, the
// channel's video ads and game list). No billing service is reachable here: every order is answered unpaid,
// through the same result callback the SDK uses when a player refuses or a payment fails.
using System;

namespace ChannelPay
{
    /// <summary>A payment result (-1 cancelled, 0 failed, 1 paid), the order's trade number and the channel.</summary>
    public delegate void PayResultHandler(int result, string tradeId, int channel);

    public static class ChannelPaySdk
    {
        public const int Failed = 0;

        static bool initialised;

        public static bool IsInitialised
        {
            get { return initialised; }
        }

        /// <summary>Starts the SDK; onInitialised gets the SDK's message (empty when all went well).</summary>
        public static void Init(Action<string> onInitialised)
        {
            initialised = true;
            if (onInitialised != null) onInitialised(string.Empty);
        }

        /// <summary>Takes an order for a product at a price; it is answered Failed, as unpaid.</summary>
        public static void Pay(string tradeId, string productId, string productName, string price, int channel, bool smsPay, PayResultHandler onResult)
        {
            if (onResult != null) onResult(Failed, tradeId, channel);
        }

        /// <summary>There is no ad to play here, so the video counts as not watched.</summary>
        public static void ShowVideoAd(Action<bool> onFinished)
        {
            if (onFinished != null) onFinished(false);
        }

        /// <summary>Opens the channel's list of other games; there is none here, so false.</summary>
        public static bool ShowMoreGames()
        {
            return false;
        }
    }
}
