/*
 * Plays the intro clip chosen by weaponIndex and runs the opening tweens once the player reports
 * it is prepared; closing reverses the tweens and destroys the panel.
 */
using UnityEngine;
using UnityEngine.Video;

public class VideoIntroPanel : MonoBehaviour
{
    public int weaponIndex;
    public GuideVideoPlayer videoPlayer;
    public VideoClip[] videoArr;
    public DG.Tweening.DOTweenAnimation [] openAnims;
    // Use this for initialization
    void Start()
    {
        // weaponIndex must be a valid index into videoArr; WeaponPanel sets it right after
        // Instantiate, which is before Unity calls Start.
        videoPlayer.videoToPlay = videoArr[weaponIndex];
        videoPlayer.gameObject.SetActive(true);
        videoPlayer.prepareCompleted = () => {
            foreach(var childAnim in openAnims)
            {
                childAnim.DOPlay();
            }
        };
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CloseBtnClick()
    {
        foreach (var childAnim in openAnims)
        {
            childAnim.DOPlayBackwards();
            // Destroy is handed to Helper.DW with 0.5 inside the loop, once for each entry in
            // openAnims.
            Helper.DW(0.5f, ()=> {
                Destroy(this.gameObject);
            });
        }
    }
}
