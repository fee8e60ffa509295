/*
 * Steering changes only the heading, so a tracking bullet keeps its speed. A hit plays the effect
 * along the bullet's up axis, adds the damage to GameStage.Score, passes it to Ball.Hit and
 * destroys the bullet.
 */
using UnityEngine;

/// <summary>
/// A fired bullet: the first ball it reaches takes its damage. Weapon 3's bullets steer toward
/// stage.trackingBall.
/// </summary>
public class BulletPhysic : MonoBehaviour
{
    public Bullet[] bulletSpArr;
    public SpriteRenderer usedSP;
    public float damage = 1f;
    public float turnRate = 0.15f;

    bool isHit;

    void FixedUpdate()
    {
        Ball target = Helper.GD().stage.trackingBall;
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        if (Helper.SV().chooseShooter == 3 && target != null && body.velocity.magnitude > 0)
        {
            Vector2 toBall = ((Vector2)(target.transform.position - transform.position)).normalized;
            // With the default turnRate of 0.15, each physics step turns the heading about 15% of
            // the way toward the ball, so the path curves instead of snapping onto it.
            Vector2 dir = Vector2.Lerp(body.velocity.normalized, toBall, turnRate).normalized;
            body.velocity = dir * body.velocity.magnitude;
            transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90, new Vector3(0, 0, 1));
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        Ball ball = collision.GetComponent<Ball>();
        if (isHit || ball == null)
        {
            return;
        }
        // Set before Destroy, which waits for the end of the frame, so a second ball touched in
        // the meantime takes no damage.
        isHit = true;
        GameStage stage = Helper.GD().stage;
        stage.PlayBallHitEffect(transform.position, transform.rotation * Vector3.up);
        stage.Score += damage;
        ball.Hit(damage);
        Destroy(gameObject);
    }
}
