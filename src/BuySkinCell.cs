/*
 * Holds one skin entry's index, price and UI references, with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuySkinCell : MonoBehaviour
{
    public int index;
    public Image skinImg;
    public Image bg;
    public GameObject buyBtn;
    public Text priceTx;
    public Text selectTx;
    public int price;

    public GameObject selectBtn;
}
