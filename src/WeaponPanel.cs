/*
 * Runs the weapon shop. Each key in Helper.SV().shooterUnlockDic gets either a select button or a
 * buy button showing its abbreviated price, and selectedBG marks Helper.SV().chooseShooter.
 * Opening hides the stage's start-game touch area and restarts openArr. Closing reverses the
 * tweens, deactivates the panel from a Helper.DW callback and refreshes the stage's shooter and
 * data. Buying deducts the price, unlocks the weapon and selects it through SelectBtnClick, which
 * swaps the Selected label and moves selectedBG.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WeaponPanel : MonoBehaviour
{
    public VideoIntroPanel introPanelPrefabs;
    public GameObject selectedBG;
    public GameObject[] selectItemsArr;
    public GameObject[] selectButtonArr;
    public GameObject[] buyButtonArr;
    public GameStage stage;
    // Use this for initialization
    void Start()
    {
        // Dictionary keys index buyButtonArr and selectButtonArr directly, so each key must be a
        // valid index into both arrays.
        foreach (int index in Helper.SV().shooterUnlockDic.Keys)
        {
            bool isUnlock = Helper.SV().shooterUnlockDic[index];
            GameObject buyBtn = buyButtonArr[index];
            GameObject selectBtn = selectButtonArr[index];
            if (isUnlock)
            {
                selectBtn.SetActive(true);
                buyBtn.SetActive(false);
            }
            else
            {
                selectBtn.SetActive(false);
                buyBtn.SetActive(true);
                // A locked weapon shows its price from WeaponShopPriceDic, which needs an entry
                // under the same key.
                Text priceTx = buyBtn.transform.Find("Text").GetComponent<Text>();
                int priceNum = Helper.GD().WeaponShopPriceDic[index];
                priceTx.text = Helper.AbbreviateNumber(priceNum);
            }
        }
        // The child named "Text (1)" holds the select label; the current choice gets the localized
        // "Selected".
        Text selectTx =  selectButtonArr[Helper.SV().chooseShooter].transform.Find("Text (1)").GetComponent<Text>();
        selectTx.text = Helper.Loc("Selected");
        GameObject targetItem = selectItemsArr[Helper.SV().chooseShooter];
        selectedBG.transform.transform.position = targetItem.transform.position;

    
    foreach(var childAnim in openArr)
    {
        childAnim.DORestart();
    }
}
    public DG.Tweening.DOTweenAnimation[] openArr;
    private void OnEnable()
{
    // Stays hidden while the panel is enabled; OnDisable restores it unless the stage is showing
    // the tutorial panel.
    stage.startGameTouchArea.gameObject.SetActive(false);
    foreach (var childAnim in openArr)
    {
        childAnim.DORestart();
    }
    Helper.GD().audioSourcePlayer.PlayWithName("switch");
}

private void OnDisable()
{
    if (!stage.isShowTutorialPanel)
    {
        stage.startGameTouchArea.gameObject.SetActive(true);
    }
}
// Update is called once per frame
void Update()
    {

    }

    public void CloseBtnClick()
    {
        Helper.GD().audioSourcePlayer.PlayWithName("switch");
        foreach (var childAnim in openArr)
        {
            childAnim.DOPlayBackwards();
        }

        Helper.DW(0.25f, () => {
            this.gameObject.SetActive(false);
        });
        // Refreshes the stage's shooter body and game data so a choice or purchase made in the
        // panel takes effect.
        stage.shooter.RefreshShooterBody();
        stage.RefreshGameData();
    }

    public void VideoBtnClick(int index)
    {
        VideoIntroPanel btn = Instantiate(introPanelPrefabs, this.transform);
        btn.weaponIndex = index;
        btn.gameObject.SetActive(true);
    }
    public void SelectBtnClick(int index)
    {
        // Clicking the weapon that is already chosen does nothing.
        if (index != Helper.SV().chooseShooter)
        {
            Helper.GD().audioSourcePlayer.PlayWithName("bottonBtn");
            GameObject targetItem = selectItemsArr[index];
            float distance = (targetItem.transform.position - selectedBG.transform.position).magnitude;
            float duration = distance / 1200;
            selectedBG.transform.DOMove(targetItem.transform.position, 0.25f).SetEase(Ease.OutBack);

            // The old label is found through chooseShooter before that value is overwritten below,
            // so these steps must keep this order.
            Text oldTx = selectButtonArr[Helper.SV().chooseShooter].transform.Find("Text (1)").GetComponent<Text>();
            oldTx.text = Helper.Loc("Select");
            Text newTx = selectButtonArr[index].transform.Find("Text (1)").GetComponent<Text>();
            newTx.text = Helper.Loc("Selected");

            Helper.SV().chooseShooter = index;
        }
    }
    public void BuyBtnClick(int index)
    {
        int price = Helper.GD().WeaponShopPriceDic[index];
        // Whether the player can afford it is checked against stage.CoinNum, while the deduction
        // is made on Helper.SV().coinNum.
        if (stage.CoinNum >= price)
        {
            int originCoin = Helper.SV().coinNum;

            // For example, 500 coins and a price of 300 animate the counter from 500 to 200 before
            // the saved value is lowered.
            int newCoin = Helper.SV().coinNum - price;
            stage.PlayCoinTxChangeEffect(originCoin, newCoin);
            Helper.SV().coinNum -= price;
            stage.RefreshSwitchBtnAnim();
            Helper.SV().shooterUnlockDic[index] = true;
            GameObject buyBtn = buyButtonArr[index];
            GameObject selectBtn = selectButtonArr[index];
            selectBtn.SetActive(true);
            buyBtn.SetActive(false);
            // The purchased weapon becomes the chosen one at once.
            SelectBtnClick(index);
        }
        else
        {
            Helper.GD().audioSourcePlayer.PlayWithName("btn");
            // Without enough coins it plays the "btn" sound and asks the stage to offer the coin
            // shop.
            stage.ShowCoinShopIfAvaliable();
        }
    }
}
