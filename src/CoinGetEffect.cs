using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the coins gained and flies them to the coin counter, then removes itself.
/// </summary>
public class CoinGetEffect : MonoBehaviour
{
    public Text coinNumTx;
    public float duration = 1f;

    public float PlayCoinGetEffect(int coinNum)
    {
        coinNumTx.text = "+" + Helper.AbbreviateNumber(coinNum);
        transform.DOMove(Helper.GD().stage.coinTx.transform.position, duration).SetEase(Ease.InCubic);
        Helper.DW(duration, () =>
        {
            Destroy(gameObject);
        });
        return duration;
    }
}
