// Stand-in for the Unibill billing SDK's store purchases, as far as the game uses them: the products the game
// sells (read from its unibillInventory resource: one "id price" line each), the ready and purchase-complete
// events, and the purchase call. No app store is reachable here, so every purchase is refused: the
// purchase-complete event never fires for it. Only a test's own call (CompletePurchase) completes one.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public enum UnibillState
{
    SUCCESS,
    SUCCESS_WITH_ERRORS,
    CRITICAL_ERROR,
}

public class PurchasableItem
{
    public string Id;
    public decimal priceInLocalCurrency;
    public string localizedPriceString;
}

public class PurchaseEvent
{
    public PurchasableItem PurchasedItem;
    public string Receipt;
}

public static partial class Unibiller
{
    static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

    /// <summary>Reads the products; the extra list the game passes (null) adds none.</summary>
    public static void Initialise(List<PurchasableItem> extra)
    {
        items.Clear();
        TextAsset inventory = Resources.Load<TextAsset>("unibillInventory");
        if (inventory != null)
        {
            foreach (string line in inventory.text.Split('\n'))
            {
                string[] parts = line.Trim().Split(' ');
                if (parts.Length < 2) continue;
                PurchasableItem item = new PurchasableItem();
                item.Id = parts[0];
                item.priceInLocalCurrency = decimal.Parse(parts[1], CultureInfo.InvariantCulture);
                item.localizedPriceString = "¥" + item.priceInLocalCurrency.ToString("0.00", CultureInfo.InvariantCulture);
                items[item.Id] = item;
            }
        }
        if (extra != null) foreach (PurchasableItem item in extra) items[item.Id] = item;
        if (onBillerReady != null) onBillerReady(items.Count > 0 ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR);
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        PurchasableItem item;
        return id != null && items.TryGetValue(id, out item) ? item : null;
    }

    /// <summary>No store answers here: the purchase is refused and the complete event does not fire.</summary>
    public static void initiatePurchase(string id, string developerPayload)
    {
        Debug.Log("Unibill: purchase of " + id + " refused, no store is reachable");
    }

    /// <summary>For a test only: the store reports the product bought with this receipt.</summary>
    public static void CompletePurchase(string id, string receipt)
    {
        PurchaseEvent e = new PurchaseEvent();
        e.PurchasedItem = GetPurchasableItemById(id);
        e.Receipt = receipt;
        if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(e);
    }
}

namespace Unibill.Impl
{
    /// <summary>JSON text to Dictionary&lt;string, object&gt; / List&lt;object&gt; / string / double / bool / null.</summary>
    public static class MiniJSON
    {
        public static object jsonDecode(string json)
        {
            try
            {
                using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(json))
                {
                    return Read(doc.RootElement);
                }
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }

        static object Read(System.Text.Json.JsonElement e)
        {
            switch (e.ValueKind)
            {
                case System.Text.Json.JsonValueKind.Object:
                    Dictionary<string, object> map = new Dictionary<string, object>();
                    foreach (System.Text.Json.JsonProperty p in e.EnumerateObject()) map[p.Name] = Read(p.Value);
                    return map;
                case System.Text.Json.JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (System.Text.Json.JsonElement v in e.EnumerateArray()) list.Add(Read(v));
                    return list;
                case System.Text.Json.JsonValueKind.String:
                    return e.GetString();
                case System.Text.Json.JsonValueKind.Number:
                    return e.GetDouble();
                case System.Text.Json.JsonValueKind.True:
                    return true;
                case System.Text.Json.JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
