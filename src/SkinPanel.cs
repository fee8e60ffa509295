/*
 * Skin shop panel. Start builds one cell per skin sprite in a vertical list, marking each as owned
 * or buyable from save data and placing the highlight on the chosen skin. Buying spends coins,
 * unlocks the skin and selects it. Selection is blocked for 0.3s after the panel opens. Opening
 * and closing also hide and restore the start-game touch area.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using DG.Tweening;

public class SkinPanel : MonoBehaviour
{
    public BuySkinCell buySkinCellPrefab;

    public Sprite[] skinSpArr;


    public GameObject cellContainer;

    public GameStage stage;

    public GameObject selectBg;

    public DOTweenAnimation bgDarkAnim;

    /// <summary>
    /// True while the open animation runs; SelectBtnClick ignores clicks until it clears.
    /// </summary>
    private bool isPlayingAnim;

    private BuySkinCell preselectedCell;
    // Start is called before the first frame update
    void Start()
    {
        // Cells stack downward 379 units apart: 907, 528, 149, and so on.
        var nextY = 907f;
        var minusStepY = 379f;
        var arrCount = skinSpArr.Length;
        var buyPrice = 1500;
        for (var i = 0; i < arrCount; i++)
        {
            Sprite sp = skinSpArr[i];

            BuySkinCell cell = Instantiate(buySkinCellPrefab,cellContainer.transform);
            cell.skinImg.sprite = sp;
            cell.transform.position = new Vector3(cell.transform.position.x, nextY);

            // skinUnlockDic must contain every sprite index.
            if (Helper.SV().skinUnlockDic[i])
            {
                cell.selectBtn.SetActive(true);
                cell.buyBtn.SetActive(false);
            }
            else
            {
                // Every locked skin costs 1500, shown as "1.5K".
                cell.price = buyPrice;
                cell.priceTx.text = Helper.AbbreviateNumber(buyPrice);
                cell.buyBtn.SetActive(true);
                cell.selectBtn.SetActive(false);
            }
            cell.gameObject.SetActive(true);

            if (i % 2 == 0)
            {
                cell.bg.color = Helper.GetColorByHexString("#E2E2E2FF");
            }
            else
            {
                cell.bg.color = Helper.GetColorByHexString("#EDEDEDFF");
            }

            cell.index = i;

            if (cell.index == Helper.SV().chooseSkin)
            {
                selectBg.transform.position = cell.transform.position;
                cell.selectTx.text = Helper.Loc("Selected");
                preselectedCell = cell;
            }
            
            
            nextY -= minusStepY;
        }

        // Blocks selection for the 0.3s the opening tweens run.
        isPlayingAnim = true;
        Helper.DW(0.3f,() =>
        {
            isPlayingAnim = false;
        });
        GetComponent<DOTweenAnimation>().DORestart();
        bgDarkAnim.DORestart();
    }

    void OnEnable()
    {
        isPlayingAnim = true;
        Helper.DW(0.3f,() =>
        {
            isPlayingAnim = false;
        });
        GetComponent<DOTweenAnimation>().DORestart();
        bgDarkAnim.DORestart();
        // Hidden so taps on the panel don't start the game.
        stage.startGameTouchArea.gameObject.SetActive(false);
    }
    
    void OnDisable()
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


    public void BuyBtnClick(BuySkinCell cell)
    {

        // Coins are checked through stage.CoinNum but deducted from save data directly.
        if (cell.price <= stage.CoinNum)
        {
            var prevNum = Helper.SV().coinNum;
            var currentNum = Helper.SV().coinNum - cell.price;
            // The coin text animation gets both values before the save data is changed.
            stage.PlayCoinTxChangeEffect(prevNum,currentNum);
            Helper.SV().coinNum -= cell.price;
            stage.RefreshSwitchBtnAnim();
            Helper.SV().skinUnlockDic[cell.index] = true;
            cell.selectBtn.SetActive(true);
            cell.buyBtn.SetActive(false);
            // Selecting right after buying is skipped if the open animation is still running.
            SelectBtnClick(cell);
        }
        else
        {
            Helper.GD().audioSourcePlayer.PlayWithName("btn");
            stage.ShowCoinShopIfAvaliable();
        }
    }

    public void SelectBtnClick(BuySkinCell cell)
    {
        // Re-selecting the current skin does nothing, so no sound or tween plays.
        if (!isPlayingAnim && cell.index != Helper.SV().chooseSkin)
        {
            cell.selectTx.text = Helper.Loc("Selected");
            if (preselectedCell != null)
            {
                preselectedCell.selectTx.text = Helper.Loc("Select");
            }

            preselectedCell = cell;
            stage.ChoseSkin = cell.index;
            
            Helper.GD().audioSourcePlayer.PlayWithName("bottonBtn");
            
            
            
            // Only y changes; the highlight slides to the cell over 0.25s with an overshoot.
            selectBg.transform.DOMove(new Vector3(selectBg.transform.position.x, cell.transform.position.y),0.25f).SetEase(Ease.OutBack);
        }
    }

    public void CloseBtnClick()
    {
        GetComponent<DOTweenAnimation>().DOPlayBackwards();
        bgDarkAnim.DOPlayBackwards();
        // Deactivation waits for the 0.3s reverse animation; it then triggers OnDisable, which
        // restores the touch area.
        Helper.DW(0.3f, () =>
        {
            gameObject.SetActive(false);
        });
    }
}
