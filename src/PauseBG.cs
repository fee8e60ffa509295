using DG.Tweening;
using UnityEngine;

public class PauseBG : MonoBehaviour
{

    /// <summary>
    /// Exposed for the Inspector only and not read by this class.
    /// </summary>
    public DOTweenAnimation[] animArr;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
