/*
 * Pools FMOD Studio event emitters for sounds and music. Awake builds five flat emitters and one
 * music emitter on a child that Update keeps at the listener's position. It also builds ten
 * emitters on separate children for positioned sounds. Each PlaySound call takes the first idle
 * emitter in its pool, and the sound is dropped when every emitter is busy. PlayMusic reuses its
 * single emitter.
 */
using UnityEngine;
using FMODUnity;
using FMOD;
using FMOD.Studio;

public class SoundManagerBis : MonoBehaviour
{
    private StudioEventEmitter musicEmitter;

    private GameObject soundManager;
    
    private StudioEventEmitter[] tableauEmitter;
    
    private GameObject staticEmitter;
    public Transform listner;

    private FMOD.Studio.EventInstance musicEvent;

    private StudioEventEmitter[] tableauEmitterDynamic;
    private SceneManagerBis sceneManagerBis;

    private bool musicBool;
    private string musicString;

    void Awake()
    {
        this.sceneManagerBis = FindObjectOfType<SceneManagerBis>();

        
        //For sound effects 
        this.tableauEmitter = new StudioEventEmitter[5];

        // Keeping the flat and music emitters on one object that follows the listener places them
        // at the listener.
        this.staticEmitter = new GameObject();
        this.staticEmitter.transform.SetParent(this.transform);
        this.staticEmitter.name = "StaticEmitter";
        for (int i = 0; i < tableauEmitter.Length; i++)
        {
            tableauEmitter[i] = staticEmitter.AddComponent<StudioEventEmitter>();
        }

        //For music
        this.musicEmitter = this.staticEmitter.AddComponent<StudioEventEmitter>();

        //for Dynamic Event Emitter
        this.tableauEmitterDynamic = new StudioEventEmitter[10];
        
        
        for (int i = 0; i < this.tableauEmitterDynamic.Length; i++)
        {
            GameObject emitterDynObj = new GameObject();
            emitterDynObj.transform.SetParent(this.transform);
            emitterDynObj.name = "DynamicEmitter " + (i+1);

            this.tableauEmitterDynamic[i] = emitterDynObj.AddComponent<StudioEventEmitter>();
        }

    }


    void Update()
    {
            if (this.listner != null)
            {
                this.staticEmitter.transform.position = this.listner.position;
            }
    }

    public void PlaySound(string _sound)
    {
        for (int i = 0; i < tableauEmitter.Length; i++)
        {
            if (!tableauEmitter[i].IsPlaying())
            {
                tableauEmitter[i].Event = _sound;
                tableauEmitter[i].Play();
                break;
            }
        }
    }

    public void PlaySound(string _sound, Vector3 _position)
    {
        for (int i = 0; i < tableauEmitterDynamic.Length; i++)
        {
            if (!tableauEmitterDynamic[i].IsPlaying())
            {
                tableauEmitterDynamic[i].Event = _sound;
                tableauEmitterDynamic[i].Play();
                tableauEmitterDynamic[i].transform.position = _position;

                // Each positioned sound plays at a fixed 0.03 volume on its event instance.
                tableauEmitterDynamic[i].EventInstance.setVolume(0.03f);
                break;
            }
        }
    }

    public void PlayMusic(string _music)
    {
        // A track is stopped and released only if it is playing and differs from the request. The
        // emitter is then set to the new event and played, even when the same track is requested
        // again.
        if (this.musicEmitter.IsPlaying() && this.musicEmitter.Event != _music)
        {
            this.musicEmitter.Stop();
            this.musicEmitter.EventInstance.release();
        }

        this.musicEmitter.Event = _music;
        this.musicEmitter.Play();
        
    }

    /// <summary>
    /// Counts any state other than stopped or stopping, such as starting or sustaining, as playing.
    /// </summary>
    static public bool IsPlaying(FMOD.Studio.EventInstance instance)
    {
        PLAYBACK_STATE state;
        instance.getPlaybackState(out state);
        return state != PLAYBACK_STATE.STOPPED && state != PLAYBACK_STATE.STOPPING;
    }


}
