// Stand-in for the Unibill billing library (billing service: plain stand-in). Unibiller reads the
// inventory (Resources/unibillInventory.json.txt), reports ready, and answers every purchase
// unpaid (failed) a few frames later, as a store does, unless a test's own call has set PayForTests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR, INITIALISATION_FAILED }

public class PurchasableItem
{
    public string Id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string localizedTitle { get; set; }
    public string localizedDescription { get; set; }
    public string localizedPriceString { get; set; }
    public string isoCurrencySymbol { get; set; }
    public decimal priceInLocalCurrency { get; set; }
    public bool AvailableToPurchase { get; set; } = true;
}

namespace Unibill
{
    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem { get; internal set; }
        public string Receipt { get; internal set; }
    }

    public class PurchaseFailedEvent
    {
        public PurchasableItem PurchasedItem { get; internal set; }
        public string Reason { get; internal set; }
    }
}

namespace Unibill.Demo
{
    /// <summary>The demo's combo box; the shop only holds one.</summary>
    public class ComboBox { }
}

public static class Unibiller
{
    static readonly Dictionary<string, int> purchases = new Dictionary<string, int>();

    public static event Action<UnibillState> onBillerReady;
    public static event Action<bool> onTransactionsRestored;
    public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
    public static event Action<Unibill.PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchasableItem> onPurchaseDeferred;

    /// <summary>Only a test's own call sets this: then purchases are paid.</summary>
    public static bool PayForTests;

    public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

    public static void Initialise()
    {
        var asset = Resources.Load("unibillInventory.json") as TextAsset;
        var state = UnibillState.INITIALISATION_FAILED;
        if (asset != null)
        {
            var doc = JsonDocument.Parse(asset.text);
            AllPurchasableItems = doc.RootElement.GetProperty("purchasableItems").EnumerateArray()
                .Select(e => e.Deserialize<PurchasableItem>()).ToArray();
            state = UnibillState.SUCCESS;
        }
        onBillerReady?.Invoke(state);
    }

    public static void initiatePurchase(PurchasableItem item)
    {
        // The result never comes from a store. The frame driver runs it ten frames later, and
        // unless PayForTests is set, every purchase fails.
        Engine.Answer(10, () =>
        {
            if (!PayForTests)
            {
                onPurchaseFailed?.Invoke(new Unibill.PurchaseFailedEvent { PurchasedItem = item, Reason = "Billing is not available: unpaid." });
                return;
            }
            purchases[item.Id] = GetPurchaseCount(item) + 1;
            onPurchaseCompleteEvent?.Invoke(new Unibill.PurchaseEvent { PurchasedItem = item, Receipt = "test-receipt-" + item.Id });
        });
    }

    /// <summary>
    /// Counts are kept only in memory for this run, and Reset clears them.
    /// </summary>
    public static int GetPurchaseCount(PurchasableItem item) { return purchases.TryGetValue(item.Id, out var n) ? n : 0; }

    /// <summary>
    /// Restoring reports false at once and restores nothing, however many purchases were counted.
    /// </summary>
    public static void restoreTransactions() { onTransactionsRestored?.Invoke(false); }

    /// <summary>Drops the subscriptions, counts and the test's pay setting.</summary>
    public static void Reset()
    {
        onBillerReady = null; onTransactionsRestored = null; onPurchaseFailed = null;
        onPurchaseCompleteEvent = null; onPurchaseDeferred = null;
        purchases.Clear(); PayForTests = false; AllPurchasableItems = new PurchasableItem[0];
    }
}
