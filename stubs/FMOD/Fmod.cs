// Stand-in for FMOD Studio (FMOD, FMOD.Studio) and its Unity integration (FMODUnity): event
// instances are handles on a playback state, a volume and 3D attributes; a one-shot event stops by
// itself after its length (the banks' data, given by the host), any other loops until stopped.
// Nothing is heard; the host lists the events (RuntimeManager.Instances).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }

    public struct VECTOR { public float x, y, z; }

    public struct ATTRIBUTES_3D { public VECTOR position, velocity, forward, up; }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, STOPPED, STARTING, STOPPING }
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    /// <summary>The state behind a handle.</summary>
    public class EventState
    {
        public string Path;
        public PLAYBACK_STATE State = PLAYBACK_STATE.STOPPED;
        public float Volume = 1;
        public ATTRIBUTES_3D Attributes;
        public bool Released;
        public int Starts;
        internal int startedFrame;
        internal float startedAt;
    }

    public struct EventInstance
    {
        internal EventState state;
        internal EventInstance(EventState s) { state = s; }
        public EventState State => state;

        bool Valid => state != null && !state.Released;
        RESULT Do(Action<EventState> a) { if (!Valid) return RESULT.ERR_INVALID_HANDLE; a(state); return RESULT.OK; }

        public bool isValid() => Valid;
        public RESULT start() => Do(s => { s.State = PLAYBACK_STATE.STARTING; s.startedFrame = Time.frameCount; s.startedAt = Time.time; s.Starts++; });
        public RESULT stop(STOP_MODE mode) => Do(s => s.State = PLAYBACK_STATE.STOPPED);
        public RESULT release() => Do(s => s.Released = true);
        public RESULT setVolume(float volume) => Do(s => s.Volume = volume);
        public RESULT set3DAttributes(FMOD.ATTRIBUTES_3D attributes) => Do(s => s.Attributes = attributes);
        public RESULT getPlaybackState(out PLAYBACK_STATE st) { st = Valid ? state.State : PLAYBACK_STATE.STOPPED; return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE; }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    [AttributeUsage(AttributeTargets.Field)] public sealed class EventRefAttribute : Attribute { }

    public static class RuntimeManager
    {
        /// <summary>Every instance made, for the host's `sounds`.</summary>
        public static readonly List<EventState> Instances = new List<EventState>();

        public static EventInstance CreateInstance(string path)
        {
            var s = new EventState { Path = path };
            Instances.Add(s);
            return new EventInstance(s);
        }

        /// <summary>The banks' data: the length in seconds of each one-shot event; an event without one loops.</summary>
        public static readonly Dictionary<string, float> Lengths = new Dictionary<string, float>();

        /// <summary>A started event is PLAYING from the next frame; a one-shot is STOPPED once its length has passed.</summary>
        internal static void Step()
        {
            foreach (EventState s in Instances)
            {
                if (s.State == PLAYBACK_STATE.STARTING && s.startedFrame < Time.frameCount) s.State = PLAYBACK_STATE.PLAYING;
                if (s.State != PLAYBACK_STATE.STOPPED && Lengths.TryGetValue(s.Path, out float length) && Time.time - s.startedAt >= length)
                    s.State = PLAYBACK_STATE.STOPPED;
            }
        }
        internal static void Reset() => Instances.Clear();
    }

    public static class RuntimeUtils
    {
        static FMOD.VECTOR V(Vector3 v) => new FMOD.VECTOR { x = v.x, y = v.y, z = v.z };
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 pos) => new FMOD.ATTRIBUTES_3D { position = V(pos), forward = V(Vector3.forward), up = V(Vector3.up) };
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Transform t) => new FMOD.ATTRIBUTES_3D { position = V(t.position), forward = V(t.forward), up = V(t.up) };
        public static FMOD.ATTRIBUTES_3D To3DAttributes(GameObject go) => To3DAttributes(go.transform);
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string Event = "";
        /// <summary>Plays when the object starts, as the emitter's Object Start setting does.</summary>
        public bool PlayOnStart;
        EventInstance instance;
        public EventInstance EventInstance => instance;

        void Start() { if (PlayOnStart) Play(); }

        public void Play()
        {
            if (string.IsNullOrEmpty(Event)) return;
            if (!instance.isValid() || instance.State.Path != Event) instance = RuntimeManager.CreateInstance(Event);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
            instance.start();
        }
        public void Stop() => instance.stop(STOP_MODE.ALLOWFADEOUT);
        public bool IsPlaying()
        {
            instance.getPlaybackState(out PLAYBACK_STATE s);
            return instance.isValid() && s != PLAYBACK_STATE.STOPPED;
        }
        void OnDestroy() { instance.stop(STOP_MODE.IMMEDIATE); instance.release(); }
    }
}
