using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Bullet : MonoBehaviour
{
    public BulletPhysic bulletPhy;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnBecameInvisible()
    {
        // Destroys the BulletPhysic object, not just this one. The callback skips it if this
        // component is already destroyed or the sprite is visible again.
        Helper.DW(0.5f, () => 
        {
            if (this != null && !GetComponent<SpriteRenderer>().isVisible)
            {
                Destroy(bulletPhy.gameObject);
            }
        });
    }
}
