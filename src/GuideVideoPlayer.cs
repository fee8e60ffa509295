/*
 * Plays the assigned clip into a RawImage in a loop for as long as the component stays enabled.
 * Enabling starts a coroutine that adds a VideoPlayer on first use, waits for preparation, fires
 * the prepareCompleted callback and shows the texture, then plays. When playback ends it starts
 * itself again. Disabling stops it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class GuideVideoPlayer : MonoBehaviour
{
    public RawImage image;
    public VideoClip videoToPlay;

    private VideoPlayer videoPlayer;

    public Action prepareCompleted;

    private bool isClose;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    void Awake()
    {
      
    }

    void OnEnable()
    {
        isClose = false;
        StartCoroutine(playVideo());
        
    }

    /// <summary>
    /// Each pass calls Prepare again and waits for isPrepared, so prepareCompleted fires once per
    /// loop, not just once.
    /// </summary>
    IEnumerator playVideo()
    {

        if (enabled)
        {
            // The VideoPlayer is added once and reused on later enables and loops, so the clip is
            // bound only at creation.
            if (videoPlayer == null)
            {
                videoPlayer = gameObject.AddComponent<VideoPlayer>();
                videoPlayer.source = VideoSource.VideoClip;
                videoPlayer.clip = videoToPlay;
            }

            videoPlayer.Prepare();
            while (!videoPlayer.isPrepared)
            {
                yield return null;
            }
            if (prepareCompleted != null)
            {
                prepareCompleted();
            }
            // The texture is read after preparation, when the player exposes the frame target.
            image.texture = videoPlayer.texture;
            videoPlayer.Play();
            // Disabling the component stops this coroutine (OnDisable); OnEnable starts a new one.
            while (videoPlayer.isPlaying && enabled)
            {

                yield return null;
            }

            // Launching a fresh coroutine makes the video loop; the enabled check stops it from
            // restarting after disabling.
            if (enabled)
            {
                StartCoroutine(playVideo());

            }
        }
    }

    void OnDisable()
    {
        isClose = true;
        StopAllCoroutines();
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
