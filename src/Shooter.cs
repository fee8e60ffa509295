/*
 * Drives the player's cannon. It activates the body chosen in save data and finds that body's
 * "shootPos" child. On each shot it shows a randomly placed spark and plays a recoil tween. The
 * body must be set up by SetShooterBody before FireEffect is called, since FireEffect reads
 * usingFirePosition and cannonOriginY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class Shooter : MonoBehaviour
{

    public GameStage stage;
    
    /// <summary>
    /// 使用中的shooter部分
    /// </summary>
    [HideInInspector]
    public ShooterBodyBase usingBody;


    [HideInInspector] public GameObject usingFirePosition;

    public GameObject shootSpark;

    private float cannonOriginY;
    
    public ShooterBodyBase[] bodyArr;
    
    public Sequence shootEffectSe;
    
    void Start()
    {
        RefreshShooterBody();
    }

    public void RefreshShooterBody()
    {
        StartCoroutine(SetShooterBody());
    }

    /// <summary>
    /// Waits for GameData so that save data is readable. chooseShooter must be a valid index into
    /// bodyArr.
    /// </summary>
    IEnumerator SetShooterBody()
    {
        yield return new WaitUntil(() =>  Helper.GD() != null);
        // The recoil belongs to the old body: it ends there and is built again for the new one.
        if (shootEffectSe != null)
        {
            shootEffectSe.Kill(true);
            shootEffectSe = null;
        }
        foreach (var body in bodyArr)
        {
            body.gameObject.SetActive(false);
        }
        
        usingBody = bodyArr[Helper.SV().chooseShooter];
        usingFirePosition = usingBody.transform.Find("shootPos").gameObject;
        usingBody.gameObject.SetActive(true);
        usingBody.RefreshFireEffect();
        // The cannon's resting height is recorded here; the recoil moves around it.
        cannonOriginY = usingBody.cannon.transform.position.y;
    }

    public void FireEffect()
    {
        // The spark lands up to 4.5 units off the fire position on each axis.
        shootSpark.transform.position = new Vector3(usingFirePosition.transform.position.x + Random.Range(-4.5f,4.5f), 
            usingFirePosition.transform.position.y + Random.Range(-4.5f,4.5f));
        // The y scale is always 15 below the x scale, e.g. 100 by 85.
        var randomFloat = Random.Range(75, 123.7579f);
        shootSpark.transform.localScale = new Vector3(randomFloat, randomFloat - 15);
        shootSpark.SetActive(true);
        // A zero-delay action through GameData hides the spark again.
        Helper.DW(0, () =>
        {
            shootSpark.SetActive(false);
        });
       
        // Built once per body and kept alive so it can restart; SetShooterBody drops it when the
        // body changes.
        if (shootEffectSe == null)
        {
            shootEffectSe = DOTween.Sequence();
            // Recoil goes up by cannonShakeOffset and then down by it, 0.05s each, and onComplete
            // eases back to the origin over 0.025s.
            shootEffectSe.Append(usingBody.cannon.transform.DOMoveY(cannonOriginY + usingBody.cannonShakeOffset, 0.05f));
            shootEffectSe.Append(usingBody.cannon.transform.DOMoveY(cannonOriginY - usingBody.cannonShakeOffset, 0.05f));
            shootEffectSe.onComplete = () =>
            {
                usingBody.cannon.transform.DOMoveY(cannonOriginY,0.025f);
            };
            shootEffectSe.SetAutoKill(false);
            shootEffectSe.Play();
        }

        // Restarting only when complete means shots fired mid-recoil do not cut the motion short.
        if (shootEffectSe.IsComplete())
        {
            shootEffectSe.Restart(true);
        }
    }

    public void PlayShootEffect()
    {
        
    }
    
    
    // Update is called once per frame
    void Update()
    {
        
    }
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (string.Equals(collision.gameObject.tag, "Ball"))
        {

        }
    }
}
