/*
 * A dropped pickup that shows a coin or diamond sprite for its value and starts blinking, then is
 * destroyed, through Helper.DW callbacks. It reports itself to the stage when something tagged
 * shooter enters its trigger.
 */
using DG.Tweening;
using UnityEngine;

public class DropCoin : MonoBehaviour
{
    int coinNum;
    SpriteRenderer currentUseSP;
    public SpriteRenderer coinSp;
    public SpriteRenderer diamondSp;
    public Sprite[] coinSPArr;
    public GameObject container;
    public bool isDisappearing;
    int updateCnt;
    public int CoinNum { get => coinNum; 
        // Values up to 20 use the coin renderer and larger ones the diamond; the value's position
        // in Helper.CoinNumArr picks the sprite, so it must be present there or the index is -1.
        set 
        {
            coinNum = value;
            if (coinNum <= 20)
                currentUseSP = coinSp;
            else
                currentUseSP = diamondSp;
            currentUseSP.gameObject.SetActive(true);
            int index = System.Array.IndexOf(Helper.CoinNumArr, coinNum);
            currentUseSP.sprite = coinSPArr[index];
        }
    }
    public GameStage stage;

    // Start is called before the first frame update
    void Start()
    {
        Helper.DW(6, () => isDisappearing = true);
        Helper.DW(10, () => 
        {
            if (isDisappearing && this != null)
                Destroy(gameObject);
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (isDisappearing)
        {
            updateCnt++;
            // Toggling on every fourth frame makes the container blink, for example off at frame 4
            // and back on at frame 8.
            if (updateCnt >= 4)
            {
                updateCnt = 0;
                container.gameObject.SetActive(!container.gameObject.activeSelf);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Collider2D>().gameObject.tag == "shooter")
        {
            stage.PickUpCoinAt(CoinNum, this);
        }
    }
}
