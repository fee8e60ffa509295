using UnityEngine;

public class BallSprite : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Left empty, so going off screen has no effect on this sprite.
    /// </summary>
    private void OnBecameInvisible()
    {
    }
}
