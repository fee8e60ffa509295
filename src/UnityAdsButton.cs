/*
 * Turns a Button into a trigger for the "rewardedVideo" placement. Start hides the container and
 * Image, hooks ShowAd to the click and starts RunBeforeGD, which waits for Helper.GD() and then
 * runs Init on it; Init reveals the button once the placement is ready. A click starts StartShowAd
 * and also hands an abandon callback to Helper.DW with 20. Both share isCancel and isShowAdd, so
 * whichever acts first decides whether the ad is shown or dropped. HandleShowResult routes the
 * result to videoFinishEvent or videoFailedEvent and clears isClickShowAdd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Advertisements;

[RequireComponent(typeof(Button))]
public class UnityAdsButton : MonoBehaviour
{
    public GameObject btnContainer;

    /// <summary>
    /// Set by the abandon callback in ShowAd; StartShowAd checks it after its waits and then skips
    /// showing.
    /// </summary>
    bool isCancel = false;
    Button adButton;
    public UnityEvent videoFinishEvent;
    public UnityEvent videoFailedEvent;
    /// <summary>
    /// Blocks repeat clicks in ShowAd; it is cleared only in HandleShowResult or at the end of the
    /// abandon path.
    /// </summary>
    bool isClickShowAdd = false;
    Coroutine showAddCoroutine ;
    /// <summary>
    /// Handle from Helper.DW; it is stopped through Helper.GD().StopCoroutine before a new one is
    /// made and again once the ad is shown.
    /// </summary>
    Coroutine cancelCoroutine;
    /// <summary>
    /// Set by StartShowAd just before Show, which makes the abandon callback in ShowAd do nothing.
    /// </summary>
    bool isShowAdd = false;
    // Use this for initialization
    void Start()
    {
        if (btnContainer != null)
        {
            btnContainer.SetActive(false);
        }
        if (GetComponent<Image>() != null)
        {
            GetComponent<Image>().enabled = false;
        }
        adButton = GetComponent<Button>();
        if (adButton)
        {
            adButton.onClick.AddListener(ShowAd);
        }
        Helper.GD().StartCoroutine(RunBeforeGD());
    }

    IEnumerator RunBeforeGD()
    {
        // WaitUntil polls once per frame until Helper.GD() returns non-null, then runs Init on
        // that object rather than on this component.
        yield return new WaitUntil( ()=>Helper.GD() != null);
        Helper.GD().StartCoroutine(Init());
    }
    IEnumerator Init()
    {
        yield return new WaitUntil(() => {
            return UnityEngine.Monetization.Monetization.IsReady("rewardedVideo");
        }
        );

        if (btnContainer != null)
        {
            btnContainer.SetActive(true);
        }
        // Init runs on Helper.GD(), so it can outlive this button; Unity's null check skips the
        // Image when this component has been destroyed.
        if (this!=null && this.GetComponent<Image>() != null)
        {
            this.GetComponent<Image>().enabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    void ShowAd()
    {
        // Ignores clicks while an attempt is running; the flag is set at the end of this block.
        if (!isClickShowAdd)
        {
            isCancel = false;
            isShowAdd = false;
            showAddCoroutine = StartCoroutine(StartShowAd());
            // Stops any earlier abandon callback, so only the newest attempt can cancel.
            if (cancelCoroutine != null)
            {
                Helper.GD().StopCoroutine(cancelCoroutine);
            }
            // If isShowAdd is still false when this runs, the attempt is dropped: loading screen
            // hidden, failure reported, StartShowAd stopped, and isClickShowAdd reset from a
            // second Helper.DW call with 1.
            cancelCoroutine = Helper.DW(20, () =>
            {
                if (this != null)
                {
                    if (!isShowAdd)
                    {
                        isCancel = true;
                        Helper.GD().stage.loadingScreen.gameObject.SetActive(false);
                        if (videoFailedEvent != null)
                        {
                            videoFailedEvent.Invoke();
                        }
                        if (showAddCoroutine != null)
                        {
                            StopCoroutine(showAddCoroutine);
                        }
                        Helper.DW(1, () =>
                        {
                            if (this != null)
                            {
                                isClickShowAdd = false;
                            }
                        });
                    }
                }
            });
            isClickShowAdd = true;
        }
    }

    IEnumerator StartShowAd()
    {
        // The loading screen is shown and its tween restarted while the placement is awaited.
        Helper.GD().stage.loadingScreen.gameObject.SetActive(true);
        Helper.GD().stage.loadingScreen.gameObject.GetComponent<DG.Tweening.DOTweenAnimation>().DORestart();
        yield return new WaitUntil(() => {          
            return UnityEngine.Monetization.Monetization.IsReady("rewardedVideo");
          });
        // The realtime wait ignores Time.timeScale, so it still ends when timeScale is 0.
        yield return new WaitForSecondsRealtime(1);
        if (!isCancel)
        {
            // Set before Show so that a late abandon callback sees the ad as started.
            isShowAdd = true;
            Helper.GD().stage.loadingScreen.gameObject.SetActive(false);
            var options = new UnityEngine.Monetization.ShowAdCallbacks();
            options.finishCallback += HandleShowResult;

            var ad = UnityEngine.Monetization.Monetization.GetPlacementContent("rewardedVideo") as UnityEngine.Monetization.ShowAdPlacementContent;

           
            ad.Show(options);
        
            // After Show, only HandleShowResult resets isClickShowAdd.
            if (cancelCoroutine != null)
            {
                Helper.GD().StopCoroutine(cancelCoroutine);
            }
        }
    }

    void HandleShowResult(UnityEngine.Monetization.ShowResult result)
    {
        // The result is handled inside a callback handed to Helper.DW with 0.3 and true.
        Helper.DW(0.3f, () =>
        {
            Debug.Log(result);
            if (result == UnityEngine.Monetization.ShowResult.Finished)
            {

                if (videoFinishEvent != null)
                {
                    videoFinishEvent.Invoke();
                }
                Debug.Log("Video Finished");
            }
            else if (result == UnityEngine.Monetization.ShowResult.Skipped)
            {
                Debug.Log("The player skipped the video - DO NOT REWARD!");
                if (videoFailedEvent != null)
                {
                    videoFailedEvent.Invoke();
                }
            }
            else if (result == UnityEngine.Monetization.ShowResult.Failed)
            {
                // Failed also invokes videoFinishEvent, so listeners treat a failed show like a
                // finished one.
                if (videoFinishEvent != null)
                {
                    videoFinishEvent.Invoke();
                }
                Debug.Log("Video failed to show");
            }
            // Reached for every result, including any not matched above, so ShowAd accepts clicks
            // again.
            isClickShowAdd = false;
        }, true);

       
    }

}
