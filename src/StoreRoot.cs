/*
 * Runs the in-game store. Opening it subscribes to the Android billing events and fills the
 * labels. A button starts a purchase, which is consumed, validated by a server and then credited
 * through PaymentProducts. A rewarded video ad grants one key when it is shown. Stock indices 1–6
 * tie together the SKU, the amount added to purchasedMoney and the reward: 1–3 step up the shield
 * level, and 4–6 grant 10, 40 or 150 keys. _isBuying blocks a second purchase and Close until the
 * flow ends. A restore consumes the owned purchases one at a time, and each consume callback
 * advances to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreRoot : MonoBehaviourHelper
{
    [SerializeField] UILabel[] m_listTextLabel;
    [SerializeField] UILabel[] m_listPriceLabel;
    [SerializeField] UIButton[] m_listBtn;
    [SerializeField] UILabel m_KeyLabel;
    [SerializeField] MsgPopup m_msgPopup;
    [SerializeField] GameObject m_gameLoading;
    [SerializeField] GameObject m_effectPos;
    [SerializeField] GameObject m_effectPrefabs;
    
    /// <summary>
    /// Holds the owned purchases found by a restore, mapping order id to SKU.
    /// OnRetriveProductsFinised fills it and ProcessRestore walks it in enumeration order.
    /// </summary>
    Dictionary<string, string> _restoreProductDic = new Dictionary<string, string>();
    /// <summary>
    /// Counts the entries of _restoreProductDic already handled. ProcessRestore stops issuing
    /// consumes once this equals the dictionary's count.
    /// </summary>
    int _checkRestoreCount = 0;
    /// <summary>
    /// Purchase sets this. It is cleared when the purchase or consume fails, when the Google
    /// receipt request ends, or when Open runs. While it is set, Purchase and Close return early.
    /// </summary>
    bool _isBuying = false;
    /// <summary>
    /// This is true while a consume issued by ProcessRestore is pending, so OnProductConsumed knows
    /// to advance the restore. Purchase clears it, so a normal buy is never taken for a restore
    /// step.
    /// </summary>
    bool _isRestore = false;
    /// <summary>
    /// Guards the one-time setup in Open. Close sets it back to true, so the next Open subscribes
    /// the billing events again.
    /// </summary>
    bool bFirst = true;

    /// <summary>
    /// The stock index of the purchase in flight. It is read when the consume succeeds, to credit
    /// the right product.
    /// </summary>
    int _stockIdx;
    bool m_ad = false;

    private bool m_iosDelegate = false;
    static Heyzap.HeyzapAds.NetworkCallbackListener aeh;

    #region public property
    
    public Dictionary<string, string> restoreProductDic
    {
        get { return _restoreProductDic; }
    }

    public int checkRestoreCount
    {
        get { return _checkRestoreCount; }
    }

    #endregion

    private void Start()
    {
        // Ads event;
        Heyzap.HZVideoAd.AdDisplayListener adListener = delegate (string adState, string adTag) {
            // The "show" state is where one key is granted: the save gains a key, the label and a
            // key effect are updated, and the save is written at once. The other states only log,
            // apart from "failed".
            if (adState.Equals("show"))
            {
                Debug.Log("adState:show");
                gameManager.KeyUpdate(1);      // 1개 지급
                KeyUpdate();

                GameObject keyEffect = NGUITools.AddChild(m_effectPos, m_effectPrefabs);
                KeyEffect2 KE2 = keyEffect.GetComponent<KeyEffect2>();

                KE2.KeyNumber(1);
                gameManager.userSaveData.SaveData();
            }
            if (adState.Equals("hide"))
            {
                Debug.Log("adState:hide");
            }
            if (adState.Equals("click"))
            {
                Debug.Log("adState:click");
            }
            if (adState.Equals("failed"))
            {
                Debug.Log("adState:failed");

                // A failed ad display opens the message popup with message 101.
                NGUITools.SetActive(m_msgPopup.gameObject, true);
                m_msgPopup.SetMsg(101);
            }
            if (adState.Equals("available"))
            {
                Debug.Log("adState:available");
            }
            if (adState.Equals("fetch_failed"))
            {
                Debug.Log("adState:fetch_failed");
            }
            if (adState.Equals("audio_starting"))
            {
                Debug.Log("adState:audio_starting");
            }
            if (adState.Equals("audio_finished"))
            {
                Debug.Log("adState:audio_finished");
            }
        };
        Heyzap.HZVideoAd.SetDisplayListener(adListener);

        // all Ads received;
        Heyzap.HeyzapAds.NetworkCallbackListener listener = delegate (string network, string callback) {
            if (callback.Equals("show"))
            {
                Debug.Log("The network: " + network + " showed an ad");
            }
        };
        Heyzap.HeyzapAds.SetNetworkCallbackListener(listener);

        // This requests a video ahead of time, so AdsShow can find one available.
        Heyzap.HZVideoAd.Fetch();
    }

    public void Open()
    {
        // This is reset on every open, so a flag left set by a flow that never finished is cleared
        // when the store reopens.
        _isBuying = false;

        if (bFirst == true)
        {
            // These are subscribed only on the first open after a Close, and Close unsubscribes
            // them. Repeated Opens therefore never stack duplicate handlers.
            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
            AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;

            // Labels 1–3 take the three key products and label 4 the ad key. Label 0 depends on
            // the shield level, so BtnTextUpdate sets it.
            m_listTextLabel[1].text = LocalTable.text("INAPP_KEY_1");
            m_listTextLabel[2].text = LocalTable.text("INAPP_KEY_2");
            m_listTextLabel[3].text = LocalTable.text("INAPP_KEY_3");
            m_listTextLabel[4].text = LocalTable.text("INAPP_ADS_KEY");

            // IGAWorks
            Singleton<IGAWorksManager>.instance.FirstTimeExperience("Enter_Shop");
            Singleton<IGAWorksManager>.instance.ShowPopup("shop_notice");

            bFirst = false;
        }

        if(m_ad == false)
        {
            m_ad = true;
        }

        // Key count, prices and texts are refreshed on every open, since purchases or ads may have
        // changed them while the store was closed.
        KeyUpdate();
        BtnPriceUpdate();
        BtnTextUpdate();
    }

    public void Close()
    {
        // While a purchase is in progress, Close does nothing. This keeps the billing handlers
        // subscribed until the result arrives.
        if (_isBuying == true)
        {
            return;
        }

        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;

        bFirst = true;

        if(m_ad == true)
        {
            m_ad = false;
        }

        soundManager.PlaySoundBtn();

        NGUITools.SetActive(gameObject, false);
    }

    //add key using ents;
    public void AdsShow()
    {
        // A video is shown only when one is ready; otherwise this just logs. The key itself is
        // granted by the display listener's "show" state, not here.
        if (Heyzap.HZVideoAd.IsAvailable() == true)
        {
            Heyzap.HZVideoAd.Show();
        }
        else
        {
            Debug.Log("HZVideoAd Not Available");
        }
    }

    private void KeyUpdate()
    {
        m_KeyLabel.text = string.Format("x{0}", gameManager.userSaveData.keyCount);
    }

    private void BtnPriceUpdate()
    {
        // Price label 0 shows the next shield tier. With no shield the index is 1, at level 1 it
        // is 2, and at level 2 it is 3. Any other shield level leaves idx at 0, and the label is
        // cleared.
        int idx = 0;
        if (gameManager.userSaveData.shield == true)
        {
            if (gameManager.userSaveData.shieldLevel == 1)
            {
                idx = 2;
            }
            else if (gameManager.userSaveData.shieldLevel == 2)
            {
                idx = 3;
            }
        }
        else
        {
            idx = 1;
        }

        if (idx != 0)
        {
            string stockId = GoogleStockId(idx);
            GoogleProductTemplate templet = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(stockId);
            // When the inventory has no details for the SKU, the result is null and the label
            // keeps its previous text.
            if (templet != null)
            {
                m_listPriceLabel[0].text = templet.LocalizedPrice;
            }
        }
        else
        {
            m_listPriceLabel[0].text = string.Empty;
        }


        // i runs from 1 to 3, so stock index i+3 covers 4, 5 and 6, the three key products, for
        // price labels 1–3.
        for (int i = 1; i < 4; i++)
        {
            string stockId = GoogleStockId(i + 3);
            GoogleProductTemplate templet = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(stockId);
            if (templet != null)
            {
                m_listPriceLabel[i].text = templet.LocalizedPrice;
            }
        }
    }

    private void BtnTextUpdate()
    {
        // This uses the same tier choice as BtnPriceUpdate, for the text. With a shield at any
        // level other than 1 or 2, button 0 is disabled, so no further shield tier can be bought.
        if (gameManager.userSaveData.shield == true)
        {
            if (gameManager.userSaveData.shieldLevel == 1)
            {
                m_listTextLabel[0].text = LocalTable.text("INAPP_NOADD_2");
            }
            else if (gameManager.userSaveData.shieldLevel == 2)
            {
                m_listTextLabel[0].text = LocalTable.text("INAPP_NOADD_3");
            }
            else
            {
                m_listTextLabel[0].text = LocalTable.text("INAPP_SUCCESS");

                m_listBtn[0].enabled = false;
                m_listBtn[0].state = UIButtonColor.State.Disabled;
            }
        }
        else
        {
            m_listTextLabel[0].text = LocalTable.text("INAPP_NOADD");
        }
    }

    public void BuyShieldBtn()
    {
        // The next tier is chosen as in BtnPriceUpdate: 1 with no shield, 2 from level 1, 3 from
        // level 2. Any other level buys nothing.
        if (gameManager.userSaveData.shield == true)
        {
            if (gameManager.userSaveData.shieldLevel == 1)
            {
                Purchase(2);
            }
            else if (gameManager.userSaveData.shieldLevel == 2)
            {
                Purchase(3);

            }
            else
            {
                //구매완료
                return;
            }
        }
        else
        {
            Purchase(1);
        }
    }

    public void BuyKey10()
    {
        Purchase(4);
    }

    public void BuyKey40()
    {
        Purchase(5);
    }

    public void BuyKey150()
    {
        Purchase(6);
    }

    public void Purchase(int stockIdx)
    {
        // Only one purchase runs at a time. The result arrives first in OnProductPurchased, then
        // in OnProductConsumed. Clearing _isRestore makes the consume callback treat this as a
        // normal purchase.
        if (_isBuying == true)
        {
            return;
        }
        _stockIdx = stockIdx;
        _isBuying = true;
        _isRestore = false;

        string sku = GoogleStockId(stockIdx);

        Debug.Log("sku: " + sku);
        AndroidInAppPurchaseManager.Instance.Purchase(sku);
        // The loading overlay stays up until OnProductPurchased hides it.
        if (m_gameLoading.activeSelf == false)
        {
            NGUITools.SetActive(m_gameLoading, true);
        }
    }



    /// <summary>
    /// Credits a validated product. StockPrice is added to purchasedMoney, then the reward is
    /// applied. Every shield index has the same effect, whichever one triggered it: no shield
    /// becomes level 1, and otherwise the level rises by one, capped at 3. For example, level 2
    /// becomes level 3.
    /// </summary>
    private void PaymentProducts(int stockIdx)
    {
        Debug.Log("PaymentProducts: stockIdx: " + stockIdx);
        switch (stockIdx)
        {
            case 1:     // 쉴드1단계
            case 2:     // 쉴드2단계
            case 3:     // 쉴드3단계
                gameManager.userSaveData.purchasedMoney += StockPrice(stockIdx);

                if (gameManager.userSaveData.shield == true)
                {
                    if (gameManager.userSaveData.shieldLevel < 3)
                    {
                        ++gameManager.userSaveData.shieldLevel;
                    }
                    else
                    {
                        // 에러(최대치까지 구매함)
                    }
                }
                else
                {
                    gameManager.userSaveData.shield = true;
                    gameManager.userSaveData.shieldLevel = 1;
                }

                // The game is rebuilt at the saved level after the shield change, then both shield
                // labels are refreshed.
                gameManager.CreateGame(gameManager.userSaveData.gameLevel, false);
                BtnPriceUpdate();
                BtnTextUpdate();
                break;
            case 4:     // 키 10개
                gameManager.userSaveData.purchasedMoney += StockPrice(stockIdx);

                // Key products add 10, 40 or 150 keys, update the key label and spawn a key effect
                // showing the same count.
                gameManager.KeyUpdate(10);      // 10개 지급
                KeyUpdate();

                GameObject keyEffect = NGUITools.AddChild(m_effectPos, m_effectPrefabs);
                KeyEffect2 KE2 = keyEffect.GetComponent<KeyEffect2>();

                KE2.KeyNumber(10);
                break;
            case 5:     // 키 40개
                gameManager.userSaveData.purchasedMoney += StockPrice(stockIdx);

                gameManager.KeyUpdate(40);      // 40개 지급
                KeyUpdate();

                GameObject keyEffect1 = NGUITools.AddChild(m_effectPos, m_effectPrefabs);
                KeyEffect2 KE3 = keyEffect1.GetComponent<KeyEffect2>();

                KE3.KeyNumber(40);
                break;
            case 6:     // 키 150개
                gameManager.userSaveData.purchasedMoney += StockPrice(stockIdx);

                gameManager.KeyUpdate(150);      // 150개 지급
                KeyUpdate();

                GameObject keyEffect2 = NGUITools.AddChild(m_effectPos, m_effectPrefabs);
                KeyEffect2 KE4 = keyEffect2.GetComponent<KeyEffect2>();

                KE4.KeyNumber(150);
                break;
        }

        // Every path, including an index outside 1–6, saves the data, hides the banner and shows
        // message 2.
        gameManager.userSaveData.SaveData();
        gameManager.HideBanner();

        NGUITools.SetActive(m_msgPopup.gameObject, true);
        m_msgPopup.SetMsg(2);
    }

    /// <summary>
    /// Maps a stock index to its store SKU. Any value outside 1–6 gives an empty string.
    /// </summary>
    private string GoogleStockId(int stockIdx)
    {
        switch (stockIdx)
        {
            case 1:    // 쉴드
                return "lupinturn_noadd";
            case 2:    // 쉴드2
                return "lupinturn_noadd_2";
            case 3:    // 쉴드3
                return "lupinturn_noadd_3";
            case 4:    // 키 10개
                return "lupinturn_key_1";
            case 5:    // 키 40개
                return "lupinturn_key_2";
            case 6:    // 키 150개
                return "lupinturn_key_3";
        }

        return string.Empty;
    }

    private string AppleStockId(int stockIdx)
    {
        switch (stockIdx)
        {
            case 1:    // 쉴드
                return "lupinturn_noadd";
            case 2:    // 쉴드2
                return "lupinturn_noadd_2";
            case 3:    // 쉴드3
                return "lupinturn_noadd_3";
            case 4:    // 키 10개
                return "lupinturn_key_1";
            case 5:    // 키 40개
                return "lupinturn_key_2";
            case 6:    // 키 150개
                return "lupinturn_key_3";
        }

        return string.Empty;
    }

    /// <summary>
    /// The amount added to purchasedMoney and sent as PRICE in the payout request. Any value
    /// outside 1–6 gives 0.
    /// </summary>
    private int StockPrice(int stockIdx)
    {
        switch (stockIdx)
        {
            case 1:    // 쉴드
                return 1000;
            case 2:    // 쉴드2
                return 1000;
            case 3:    // 쉴드3
                return 1000;
            case 4:    // 키 10개
                return 1000;
            case 5:    // 키 40개
                return 3000;
            case 6:    // 키 150개
                return 10000;
        }

        return 0;
    }

    void OnProductPurchased(BillingResult result)
    {
        // A successful purchase is consumed at once, so the item can be bought again, and the flow
        // continues in OnProductConsumed. A failure shows message 3 and ends the purchase. Either
        // way the overlay is hidden, and GoogleReceiptRequest shows it again later.
        if (result.isSuccess == true)
        {
            Debug.Log("@@ AndroidInAppPurchaseManager.Instance.Consume : " + result.purchase.SKU);
            AndroidInAppPurchaseManager.Instance.Consume(result.purchase.SKU);
        }
        else
        {
            NGUITools.SetActive(m_msgPopup.gameObject, true);
            m_msgPopup.SetMsg(3);

            _isBuying = false;
        }
        if (m_gameLoading.activeSelf == true)
        {
            NGUITools.SetActive(m_gameLoading, false);
        }

        Debug.Log("@@ Purchased Responce: " + result.response.ToString() + " " + result.message);
    }

    void OnProductConsumed(BillingResult result)
    {
        // Consumes come from both Purchase and ProcessRestore. On success, server validation
        // starts with _stockIdx. When _isRestore is set, the count advances and the next restored
        // item is consumed, whether or not this one succeeded. The overlay is hidden only on
        // failure, so the receipt request can keep it up.
        bool bSucces = false;
        if (result.isSuccess == true)
        {
            StartCoroutine(GoogleReceiptRequest(result, _stockIdx));
            bSucces = true;
        }
        else
        {
            NGUITools.SetActive(m_msgPopup.gameObject, true);
            m_msgPopup.SetMsg(3);

            _isBuying = false;
        }

        if (_isRestore == true)
        {
            _isRestore = false;
            _checkRestoreCount++;
            ProcessRestore();
        }

        if (m_gameLoading.activeSelf == true && bSucces == false)
        {
            NGUITools.SetActive(m_gameLoading, false);
        }

        Debug.Log("@@ Cousume Responce: " + result.response.ToString() + " " + result.message);
    }

    /// <summary>
    /// Posts the purchase JSON, its signature and the device id for validation. A returnvalue of 0
    /// credits the product, reports the buy and sends a payout post with the order id and price.
    /// Any other value, or a network error, shows message 3. Whatever the result, the overlay is
    /// then hidden and _isBuying is cleared.
    /// </summary>
    IEnumerator GoogleReceiptRequest(BillingResult result, int stockIdx)
    {
        if (m_gameLoading.activeSelf == false)
        {
            NGUITools.SetActive(m_gameLoading, true);
        }

        WWWForm form = new WWWForm();

        form.AddField("ReceiptJson", result.purchase.originalJson);
        form.AddField("Signature", result.purchase.signature);
        form.AddField("UUID", SystemInfo.deviceUniqueIdentifier);

        WWW www = new WWW("http://store-server.example/google_validation", form);

        yield return www;

        if (www.error == null)
        {
            Debug.Log("www.text = " + www.text);
            SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(www.text);
            if (json["returnvalue"].AsInt == 0)
            {
                PaymentProducts(_stockIdx);
                Singleton<IGAWorksManager>.instance.Buy(result.purchase.SKU);
                
                form = new WWWForm();
                form.AddField("ORDERID", result.purchase.orderId);
                form.AddField("PRICE", StockPrice(stockIdx));

                // The payout request is not yielded on, so the coroutine ends without waiting for
                // its reply.
                new WWW("http://store-server.example/google_payout", form);
            }
            else
            {
                // 전문처리 실패
                NGUITools.SetActive(m_msgPopup.gameObject, true);
                m_msgPopup.SetMsg(3);
            }
        }
        else
        {
            NGUITools.SetActive(m_msgPopup.gameObject, true);
            m_msgPopup.SetMsg(3);

            Debug.Log(www.error);
        }

        if (m_gameLoading.activeSelf == true)
        {
            NGUITools.SetActive(m_gameLoading, false);
        }

        if (_isBuying == true)
        {
            _isBuying = false;
        }
    }

    /// <summary>
    /// Follows the same validate, credit and payout flow as GoogleReceiptRequest. It sends the
    /// receipt with the device id and reports the transaction id.
    /// </summary>
    IEnumerator IosReceiptRequest(IOSStoreKitResult result, int stockIdx)
    {
        if (m_gameLoading.activeSelf == false)
        {
            NGUITools.SetActive(m_gameLoading, true);
        }

        WWWForm form = new WWWForm();

        form.AddField("ReceiptData", result.Receipt);
        form.AddField("UUID", SystemInfo.deviceUniqueIdentifier);

        WWW www = new WWW("http://store-server.example/apple_validation", form);

        yield return www;

        if (www.error == null)
        {
            Debug.Log("www.text = " + www.text);
            SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(www.text);
            if (json["returnvalue"].AsInt == 0)
            {
                PaymentProducts(_stockIdx);

                form = new WWWForm();
                form.AddField("TRANSACTION_ID", result.TransactionIdentifier);
                form.AddField("PRICE", StockPrice(stockIdx));

                new WWW("http://store-server.example/apple_payout", form);
            }
            else
            {
                // 전문처리 실패
                NGUITools.SetActive(m_msgPopup.gameObject, true);
                m_msgPopup.SetMsg(3);
            }
        }
        else
        {
            NGUITools.SetActive(m_msgPopup.gameObject, true);
            m_msgPopup.SetMsg(3);
            Debug.Log(www.error);
        }

        if (m_gameLoading.activeSelf == true)
        {
            NGUITools.SetActive(m_gameLoading, false);
        }
    }

    public void RestorePurchase()
    {
        // Asks for product details and waits for the finished event. The handler unsubscribes
        // itself, so each call adds one subscription that fires once.
        AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;

        if (m_gameLoading.activeSelf == false)
        {
            NGUITools.SetActive(m_gameLoading, true);
        }
    }

    void OnRetriveProductsFinised(BillingResult result)
    {
        // Rebuilds the restore list from the inventory's purchases, resets the count and starts
        // the chain of consumes. Dictionary.Add throws if an order id repeats. Message 4 is shown
        // right away, before the consumes finish.
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
        _restoreProductDic.Clear();
        _checkRestoreCount = 0;

        foreach (GooglePurchaseTemplate p in AndroidInAppPurchaseManager.Instance.Inventory.Purchases)
        {
            Debug.Log("@@ Loaded purchases: " + p.orderId + ", " + p.SKU + ", " + p.state + ", " + p.signature);

            _restoreProductDic.Add(p.orderId, p.SKU);
        }

        ProcessRestore();

        if (m_gameLoading.activeSelf == true)
        {
            NGUITools.SetActive(m_gameLoading, false);
        }

        NGUITools.SetActive(m_msgPopup.gameObject, true);
        m_msgPopup.SetMsg(4);

        Debug.Log("$$ OnRetriveProductsFinised Connection Responce: " + result.response.ToString() + " $$ " + result.message);
    }

    void ProcessRestore()
    {
        // Consumes the entry at position _checkRestoreCount in enumeration order. With three
        // entries and a count of 1, the first MoveNext lands on the first entry and the loop moves
        // once more, to the second. Once the count reaches the dictionary size, nothing is
        // consumed and _isRestore is not set, which ends the chain.
        if (_restoreProductDic.Count != _checkRestoreCount)
        {
            _isRestore = true;

            Dictionary<string, string>.Enumerator restoreItor = _restoreProductDic.GetEnumerator();
            restoreItor.MoveNext();
            for (int i = 0; i < _checkRestoreCount; i++)
            {
                restoreItor.MoveNext();
            }
            Debug.Log("$$ ProcessRestore : " + restoreItor.Current.Value + ", " + restoreItor.Current.Key);
            AndroidInAppPurchaseManager.Instance.Consume(restoreItor.Current.Value);
        }
    }
}
