// Stand-in for UnityEngine.Video: a VideoPlayer is prepared on the frame after Prepare and plays
// (in real time) for its clip's length; nothing is decoded.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public class VideoClip : Object
    {
        public double length = 1;
    }

    public class VideoPlayer : Behaviour
    {
        public VideoSource source;
        public VideoClip clip;
        [NonSerialized] int preparedAfterFrame = int.MaxValue;
        [NonSerialized] float playingUntil = -1f;
        [NonSerialized] Texture frame;

        public void Prepare()
        {
            if (preparedAfterFrame == int.MaxValue) preparedAfterFrame = Time.frameCount;
        }
        public bool isPrepared => clip != null && Time.frameCount > preparedAfterFrame;
        public Texture texture => isPrepared ? frame ?? (frame = new Texture2D(1, 1)) : null;
        public bool isPlaying => Time.realtimeSinceStartup < playingUntil;
        public void Play()
        {
            Prepare();
            playingUntil = Time.realtimeSinceStartup + (float)clip.length;
        }
        public void Stop() => playingUntil = -1f;
    }
}
