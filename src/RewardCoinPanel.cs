/*
 * Shows a reward coin amount in abbreviated form. When the panel is disabled it brings back the
 * start-game touch area, unless the weapon or skin panel is open or the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RewardCoinPanel : MonoBehaviour
{
    public Text rewardCoinTx;

    public DOTweenAnimation[] openAnim; 

    private int rewardCoinNum;

    public int RewardCoinNum
    {
        get => rewardCoinNum;
        set
        {
            // The label is updated inside the setter, so any assignment keeps the text and the
            // stored value in step.
            rewardCoinTx.text = Helper.AbbreviateNumber(value);
            rewardCoinNum = value;
        }
    }
    

    void OnDisable()
    {
        // Re-enabling the touch area while another panel is open would let a tap start the game
        // behind it.
        if (!Helper.GD().stage.weaponPanel.gameObject.activeSelf &&
            !Helper.GD().stage.skinPanel.gameObject.activeSelf && !Helper.GD().stage.isPause)
        {
            Helper.GD().stage.startGameTouchArea.gameObject.SetActive(true);
        }
    }
}
