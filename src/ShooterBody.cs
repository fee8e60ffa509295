using UnityEngine;

/// <summary>
/// Only passes Start on to the base class.
/// </summary>
public class ShooterBody : ShooterBodyBase
{
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
