/*
 * Shows the shared loading screen when enabled, runs Init on Helper.GD() and queues a fallback
 * through Helper.DW that closes the shop unless Init has finished. Init waits until the in-app
 * purchaser exists and reports initialized. It then sets isOpen, stops the fallback, hides the
 * loading screen, replays the open animations and fills five price labels and five name labels.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinShopPanel : MonoBehaviour
{
    public DOTweenAnimation[] openAnim;
    public Text[] priceTxArr;
    public Text[] nameTxArr;
    public GameObject loadingScreen;
    Coroutine initCoroutine;
    Coroutine closeCoroutine;
    /// <summary>
    /// Set only by Init; the fallback callback closes the shop only while this is still false.
    /// </summary>
    bool isOpen;
    // Start is called before the first frame update
    void Start()
    {   
    }

    void OnEnable()
    {
        Helper.GD().stage.loadingScreen.gameObject.SetActive(true);
        Helper.GD().stage.loadingScreen.gameObject.GetComponent<DOTweenAnimation>().DORestart();
        initCoroutine = Helper.GD().StartCoroutine(Init());
        closeCoroutine = Helper.DW(10, () => 
        {
            if (!isOpen)
            {
                if (initCoroutine != null)
                    Helper.GD().StopCoroutine(initCoroutine);
                Helper.GD().stage.loadingScreen.gameObject.SetActive(false);
                Helper.GD().stage.CoinShopCloceBtnClick();
            }
        });
        Helper.GD().audioSourcePlayer.PlayWithName("switch");
    }
    IEnumerator Init()
    {
        // The null check comes first so IsInitialized is never called on a missing purchaser.
        yield return new WaitUntil(() => Helper.GD().inAppPurchaser != null && Helper.GD().inAppPurchaser.IsInitialized());
        isOpen = true;
        if (closeCoroutine != null)
            Helper.GD().StopCoroutine(closeCoroutine);
        Helper.GD().stage.loadingScreen.gameObject.SetActive(false);
        foreach (var anim in openAnim)
        {
            anim.DORestart();
        }
        // Entries 0 to 4 of priceTxArr pair with Coin1 to Coin5 and show the store's localized
        // price string.
        priceTxArr[0].text = Purchaser.m_StoreController.products.WithID(InAppPurchaseID.Coin1).metadata.localizedPriceString;
        priceTxArr[1].text = Purchaser.m_StoreController.products.WithID(InAppPurchaseID.Coin2).metadata.localizedPriceString;
        priceTxArr[2].text = Purchaser.m_StoreController.products.WithID(InAppPurchaseID.Coin3).metadata.localizedPriceString;
        priceTxArr[3].text = Purchaser.m_StoreController.products.WithID(InAppPurchaseID.Coin4).metadata.localizedPriceString;
        priceTxArr[4].text = Purchaser.m_StoreController.products.WithID(InAppPurchaseID.Coin5).metadata.localizedPriceString;
        this.RetriveCoinNameDataFromRemote(1, nameTxArr[0]);
        this.RetriveCoinNameDataFromRemote(2, nameTxArr[1]);
        this.RetriveCoinNameDataFromRemote(3, nameTxArr[2]);
        this.RetriveCoinNameDataFromRemote(4, nameTxArr[3]);
        this.RetriveCoinNameDataFromRemote(5, nameTxArr[4]);
    }
    void RetriveCoinNameDataFromRemote(int index, Text nameTx)
    {
        // Keys run from CoinName_1 to CoinName_5; the label's current text is the default, so it
        // stays unchanged when no remote value exists.
        string value = RemoteSettings.GetString("CoinName_" + index, nameTx.text);
        nameTx.text = value;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
