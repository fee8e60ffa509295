/*
 * Holds the parts of one cannon body and animates them. PlayMoveEffect turns the tires from
 * horizontal speed, with behaviour chosen by the saved shooter index. RefreshFireEffect clears
 * earlier booster sequences and starts the flame animation that index needs: cycling flames for 3,
 * pulsing scales for 2, and none for any other index.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShooterBodyBase : MonoBehaviour
{
    public GameObject cannon;

    public float tireRadius;

    public float bodyWidth;

    private Sequence shootEffectSe;
    
    private float cannonOriginY;

    public GameObject[] tireArr;
    public GameObject[] fireArr;

    public float cannonShakeOffset;

    /// <summary>
    /// Each flame's original y scale, recorded once, so pulses always start from the authored size.
    /// </summary>
    private List<float> fireScaleYRecord = new List<float>();

    private bool isPlayBoostFire = false;

    private List<Sequence> boosterFireSe2List = new List<Sequence>();
    
    /// <summary>
    /// Swing direction for shooter 1; it persists between calls and is shared by all tires.
    /// </summary>
    private float factor = 1;
    public void PlayMoveEffect(float vx)
    {
        if (Helper.SV().chooseShooter ==0)
        {
            // Distance over radius gives the roll angle in radians, converted to degrees. For
            // example vx = 10 with radius 20 gives 0.5 rad, about 28.6°, applied negatively.
            float rad = (vx / tireRadius) * 180f / Mathf.PI;
            foreach (var tire in tireArr)
            {
                tire.transform.Rotate(new Vector3(0,0,-rad));
            }
        }
        else if (Helper.SV().chooseShooter == 1)
        {
            // The magnitude only is used; direction comes from factor, so the tires swing back and
            // forth instead of rolling.
            float rad = Mathf.Abs(vx / tireRadius * 180f / Mathf.PI);
            
            foreach (var tire in tireArr)
            {
                // rotation.z is the quaternion component, so ±0.3 is about ±35° of actual
                // rotation.
                if (tire.transform.rotation.z > 0.3f)
                {
                    factor = -1;
                } else if (tire.transform.rotation.z < -0.3f)
                {
                    factor = 1;
                }
                tire.transform.Rotate(new Vector3(0,0,rad * factor));
            }
        }
    }

    // Start is called before the first frame update
    protected virtual void Start()
    {
    }
    

    public void RefreshFireEffect()
    {
        // Clearing the flag ends BoosterFireWork's loop at its next check.
        isPlayBoostFire = false;
        for (int i = boosterFireSe2List.Count - 1; i >= 0; i--)
        {
            var se = boosterFireSe2List[i];
            se.Kill();
            boosterFireSe2List.RemoveAt(i);
        }

        if (fireArr.Length > 0)
        {
            switch (Helper.SV().chooseShooter)
            {
                case 3:
                    isPlayBoostFire = true;
                    StartCoroutine(BoosterFireWork());
                    break;
                case 2:
                    // Recorded only on the first refresh, before any pulse has changed the scales.
                    if (fireScaleYRecord.Count == 0)
                    {
                        foreach (var fire in fireArr)
                        {
                            fireScaleYRecord.Add(fire.transform.localScale.y);
                        }
                    }
                    StartCoroutine(BoosterFireWork2());
                    break;
            }
        }
    }


    IEnumerator BoosterFireWork()
    {
        // The flag is checked only after each full pass over the flames, each of which shows for
        // 0.1s.
        while (isPlayBoostFire)
        {
            foreach (var effect in fireArr)
            {
                effect.SetActive(true);
                
                yield return new WaitForSeconds(0.1f);
                effect.SetActive(false);
            }
        }
    }

    private IEnumerator BoosterFireWork2()
    {
        for(int i =0;i < fireArr.Length;i++)
        {
            var fire = fireArr[i];
            // The saved scales are restored first, so the 0.8 and 1.0 targets below are computed
            // from the original size.
            fire.transform.localScale = new Vector3(fire.transform.localScale.x, fireScaleYRecord[i]);
        }
        
        foreach (var effect in fireArr)
        {
            var se = DOTween.Sequence();
            se.Append(effect.transform.DOScaleY(effect.transform.localScale.y * 0.8f, 0.1f));
            se.Append(effect.transform.DOScaleY(effect.transform.localScale.y * 1f, 0.1f));
            // Each pulse loops forever at 0.2s per cycle, started 0.1s apart; RefreshFireEffect
            // kills them through the list.
            se.SetLoops(-1);
            se.Play();
            boosterFireSe2List.Add(se);
            yield return new WaitForSeconds(.1f);
        }
    }
}
