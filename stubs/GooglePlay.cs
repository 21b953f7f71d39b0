// Stand-ins for Google Play sign-in and billing (services, not rebuilt). Sign-in signs a local
// player in; billing sells the products of billing_catalog.tsv and answers unpaid: only a test's
// own call sets `paid`. Every answer comes on a later frame, never inside the call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }
}

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnectionResult
{
    public int code;
    public bool IsSuccess => code == 0;
}

public class GooglePlayerTemplate
{
    public string name;
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public GooglePlayerTemplate player;
    public string currentAccount;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static event Action ActionPlayerConnected;
    public static event Action ActionPlayerDisconnected;
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
    public static GPConnectionState State = GPConnectionState.STATE_DISCONNECTED;

    static GooglePlayConnection() => Host.reset += () =>
    {
        ActionPlayerConnected = ActionPlayerDisconnected = null;
        ActionConnectionResultReceived = null;
        State = GPConnectionState.STATE_DISCONNECTED;
    };

    /// <summary>
    /// Google Play sign-in goes through the device's Google account and can fail. Here Connect
    /// always succeeds on a later frame as a local player named after the machine's user name.
    /// </summary>
    public void Connect()
    {
        Debug.Log("GooglePlayConnection.Connect()");
        State = GPConnectionState.STATE_CONNECTING;
        Host.later(() =>
        {
            State = GPConnectionState.STATE_CONNECTED;
            GooglePlayManager manager = SA_Singleton<GooglePlayManager>.Instance;
            manager.player = new GooglePlayerTemplate { name = Environment.UserName };
            manager.currentAccount = Environment.UserName + "@localhost";
            ActionPlayerConnected?.Invoke();
            ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { code = 0 });
        });
    }
}

public class BillingResult
{
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;
    public bool isSuccess => response == 0;
}

public class GooglePurchaseTemplate
{
    public string orderId, SKU, signature, originalJson;
    public int state;
}

public class GoogleProductTemplate
{
    public string LocalizedPrice;
}

public class AndroidInventory
{
    internal readonly Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();
    public readonly List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

    public GoogleProductTemplate GetProductDetails(string sku) => products.TryGetValue(sku, out var p) ? p : null;
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;

    public readonly AndroidInventory Inventory = new AndroidInventory();

    // Unpaid unless a test's own call sets it.
    public bool paid;

    static AndroidInAppPurchaseManager() => Host.reset += () =>
        ActionBillingSetupFinished = ActionRetrieveProducsFinished = ActionProductPurchased = ActionProductConsumed = null;

    static void answer(Func<Action<BillingResult>> handlers, BillingResult result) => Host.later(() => handlers()?.Invoke(result));

    static BillingResult ok(string message, GooglePurchaseTemplate purchase = null) =>
        new BillingResult { response = 0, message = message, purchase = purchase };

    public void LoadStore() => answer(() => ActionBillingSetupFinished, ok("Setup successful."));

    /// <summary>
    /// Prices come from billing_catalog.tsv beside the program, one SKU and price per line after a
    /// skipped header, rather than from Google Play's product details.
    /// </summary>
    public void RetrieveProducDetails()
    {
        foreach (string[] cells in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "billing_catalog.tsv")).Skip(1).Select(l => l.Split('\t')))
            Inventory.products[cells[0]] = new GoogleProductTemplate { LocalizedPrice = cells[1] };
        answer(() => ActionRetrieveProducsFinished, ok("Inventory refresh done."));
    }

    /// <summary>
    /// Where Google Play would open its purchase flow, this answers response 1 unless paid is set.
    /// A paid purchase gets a made-up order id and signature.
    /// </summary>
    public void Purchase(string sku)
    {
        if (!paid)
        {
            answer(() => ActionProductPurchased, new BillingResult { response = 1, message = "Unpaid: " + sku });
            return;
        }
        string orderId = "GPA.local-" + (Inventory.Purchases.Count + 1) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        var purchase = new GooglePurchaseTemplate
        {
            orderId = orderId, SKU = sku, state = 0, signature = "local-signature",
            originalJson = "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0}",
        };
        Inventory.Purchases.Add(purchase);
        answer(() => ActionProductPurchased, ok("Purchase successful.", purchase));
    }

    public void Consume(string sku)
    {
        GooglePurchaseTemplate owned = Inventory.Purchases.FirstOrDefault(p => p.SKU == sku);
        if (owned == null)
        {
            answer(() => ActionProductConsumed, new BillingResult { response = 8, message = "Item not owned: " + sku });
            return;
        }
        Inventory.Purchases.Remove(owned);
        answer(() => ActionProductConsumed, ok("Consume successful.", owned));
    }
}

// StoreKit's purchase result, for StoreRoot's iOS path: a type only.
public class IOSStoreKitResult
{
    public string Receipt;
    public string TransactionIdentifier;
}
