/*
 * Shortly after start, and only when a network is available, asks the account server for
 * unfinished orders. For each order it first prepares the UI by order type, then passes the trade
 * to LDIAP for delivery.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class checkUnfinishedConsume: MonoBehaviour {

    void Start()
    {
        if(LDUtil.HasNet()){
            // The one-second delay runs the request after other Start methods, including LDIAP's
            // Awake setting Instance.
            Invoke("getUnfinishedConsume", 1.0f);
        }
        
    }

    private void getUnfinishedConsume()
    {
        AccountSystem.GetInstance()
            .getUnfinishedOrders(getUnfinishedConsumeCallback);

    }

    private void getUnfinishedConsumeCallback(Dictionary<string, object> table)
    {
        // Anything other than "1" ignores the reply; a reply without "list" makes the loop throw.
        if ((table["result"].ToString()) == "1")
        {
            List<object> list = table["list"] as List<object>;
            foreach (var _item_obj in list)
            {
                Dictionary<string, object> _item
                    = _item_obj as Dictionary<string, object>;

                string tradeId = (_item["tradeId"].ToString());
                // Convert.ToInt16 throws OverflowException for values outside the short range.
                int orderId = Convert.ToInt16(_item["orderId"]);
                int channel = Convert.ToInt32(_item["channel"]);
                // Order 6 opens the VIP prompt, 0 and 2–5 need no preparation, and every other id
                // prepares gift slot storage before delivery.
                switch (orderId)
                {
                    case 6:
                        LDUtil.instance.AddVIPAsk();
                        break;
                    case 0:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        break;
                    default:
                        LoadGiftItem.Instance.SlotStorage();
                        break;
                }
                LDIAP.Instance.getTradeItemsFromUnfinishedConsume(tradeId, channel);
                
            }
        }
    }



}
