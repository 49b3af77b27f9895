// Stand-in for UnityEngine.Video: a VideoPlayer plays for its clip's length, then raises
// loopPointReached.
using System.Linq;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length = 1;
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public VideoClip clip;
        public bool playOnAwake = true, isLooping;
        public bool isPlaying { get; private set; }
        public double time { get; set; }
        bool awakePlayed;

        /// <summary>
        /// Playback starts at once here; Unity's player first prepares the clip, so it can start
        /// frames later.
        /// </summary>
        public void Play() { isPlaying = true; awakePlayed = true; }
        public void Stop() { isPlaying = false; time = 0; }

        internal static void Step()
        {
            foreach (VideoPlayer v in Object.FindObjectsOfType<VideoPlayer>().ToList())
            {
                if (!v.enabled) continue;
                if (v.playOnAwake && !v.awakePlayed) v.Play();
                if (!v.isPlaying) continue;
                v.time += Time.deltaTime;
                if (v.clip != null && v.time >= v.clip.length)
                {
                    v.time = 0;
                    if (!v.isLooping) v.isPlaying = false;
                    v.loopPointReached?.Invoke(v);
                }
            }
        }
    }
}
