using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bouncing ball. Its weight on screen is 2^(size-1): a split into two smaller balls keeps it,
/// and only a size-1 ball takes its weight off GameData.ballNumInScreen when it explodes.
/// </summary>
public class Ball : MonoBehaviour
{
    public GameStage stage;
    public int size = 1;
    public int originLife;
    public SpriteRenderer ballSp;
    public Sprite[] ballSpArr;
    public Text lifeTx;
    public float splitSpeedX = 250f;
    public float splitSpeedY = 700f;

    int imageIndex;
    float life;
    bool isExploded;

    public int Size
    {
        get
        {
            return size;
        }
        set
        {
            size = value;
            // A size-4 ball is four times as wide as a size-1 ball.
            transform.localScale = new Vector3(0.3f * size, 0.3f * size, 1f);
        }
    }

    public int ImageIndex
    {
        get
        {
            return imageIndex;
        }
        set
        {
            imageIndex = value;
            ballSp.sprite = ballSpArr[Mathf.Min(value, ballSpArr.Length - 1)];
        }
    }

    public float Life
    {
        get
        {
            return life;
        }
        set
        {
            life = value;
            lifeTx.text = Helper.AbbreviateNumber(Mathf.Ceil(value));
        }
    }

    void Start()
    {
        // ThrowBall may cap the size through the field after the property was set.
        Size = size;
    }

    public void SetSortingOrder(int order)
    {
        foreach (var sp in GetComponentsInChildren<SpriteRenderer>())
        {
            sp.sortingOrder = order;
        }
    }

    void FixedUpdate()
    {
        // Balls come in from outside the screen, so a side only turns them back while they move
        // outward.
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        float half = Helper.GetBallReadWidth(this) / 2;
        Vector2 velocity = body.velocity;
        if ((transform.position.x - half < Helper.GetLeftPoint() && velocity.x < 0) ||
            (transform.position.x + half > Helper.GetRightPoint() && velocity.x > 0))
        {
            body.velocity = new Vector2(-velocity.x, velocity.y);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Each size bounces back to its own height above the ground, bigger balls higher.
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        float height = 300f + 120f * size;
        body.velocity = new Vector2(body.velocity.x, Mathf.Sqrt(2 * -Physics2D.gravity.y * body.gravityScale * height));
        stage.PlayBallBounceEffect(new Vector2(transform.position.x, transform.position.y - Helper.GetBallReadWidth(this) / 2), size);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "shooter")
        {
            HitShooter();
        }
    }

    void HitShooter()
    {
        if (stage.isShooterInvisible || stage.isGameOver || stage.isGameWin || stage.isOnExtraLifePause)
        {
            return;
        }
        if (stage.LifeNum > 0)
        {
            stage.ShowExtraLife(stage.UseExtraLife, stage.GameOver);
        }
        else
        {
            stage.GameOver();
        }
    }

    public void Hit(float damage)
    {
        if (isExploded)
        {
            return;
        }
        Life = Mathf.Max(Life - damage, 0);
        if (Life <= 0)
        {
            Explode();
        }
    }

    void Explode()
    {
        isExploded = true;
        GameData gameData = Helper.GD();
        stage.PlayBallExplodeEffect(transform.position, size);
        if (size > 1)
        {
            // The two halves weigh as much as this ball, so ballNumInScreen stays.
            for (int side = -1; side <= 1; side += 2)
            {
                Ball half = stage.CreateBall(transform.position);
                half.Size = size - 1;
                half.ImageIndex = imageIndex;
                half.originLife = Mathf.Max(1, originLife / 2);
                half.Life = half.originLife;
                half.GetComponent<Rigidbody2D>().velocity = new Vector2(side * splitSpeedX, splitSpeedY);
            }
        }
        else
        {
            gameData.ballNumInScreen -= 1;
        }
        if (Random.value < gameData.dropCoinExplodeRate)
        {
            // The coin upgrade adds 10% per level, matching the "{0}%" shown for item 3.
            float coinValue = originLife * (1 + Helper.SV().upgradeItemLvDic[3] * 0.1f);
            DropCoin coin = stage.CreateDropCoin(transform.position);
            coin.CoinNum = Helper.FindRightCoinNum((int)coinValue);
        }
        stage.ballList.Remove(this);
        stage.SetLevelProgressBar();
        if (gameData.currentLevelRemainBallNum <= 0 && gameData.ballNumInScreen <= 0 && !stage.isGameWin && !stage.isGameOver)
        {
            stage.GameWin();
        }
        Destroy(gameObject);
    }
}
