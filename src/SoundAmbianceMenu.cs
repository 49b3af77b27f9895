/*
 * Plays a menu ambience through FMOD. Start fetches the volume manager from the Toolbox, builds
 * one event instance per configured event path, places the instances at the configured object, and
 * starts the first one. Each frame the first instance's volume follows the music volume, and
 * pressing A stops it. Only index 0 is ever played, stopped or given a volume. OnDestroy stops it
 * and releases every instance.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;

public class SoundAmbianceMenu : MonoBehaviour
{
    //String a set dans unity approprié a cet spécifique script son
    [EventRef]
    public string[] soundName;
    public FMOD.Studio.EventInstance[] soundEvt;
    /// <summary>
    /// This field hides the inherited gameObject property, so the 3D position comes from whatever
    /// object is assigned here.
    /// </summary>
    [SerializeField]
    private GameObject gameObject;
    private SceneManagerBis sceneManagerBis;

    private VolumeManager volumeManager;

    public void setTableauSound(GameObject _gameObject, string[] _soundName)
    {
        gameObject = _gameObject;
        soundName = _soundName;
        soundEvt = new FMOD.Studio.EventInstance[soundName.Length];

        for (int i = 0; i < soundName.Length; i++)
        {
            soundEvt[i] = RuntimeManager.CreateInstance(soundName[i]);
        }

        for (int i = 0; i < soundName.Length; i++)
        {
            // Position is set once here and never refreshed, so the sound stays where that object
            // was at Start.
            soundEvt[i].set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        }
    }


    public void UpdateSoundVolume()
    {
        soundEvt[0].setVolume(1f * volumeManager.setVolumeMusic);
    }


    // Start is called before the first frame update
    void Start()
    {
        sceneManagerBis = Toolbox.Instance.Get<SceneManagerBis>();
        volumeManager = Toolbox.Instance.Get<VolumeManager>();

        setTableauSound(gameObject, soundName);
        StartAmbianceMenu();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSoundVolume();

        if (soundEvt[0].isValid() && Input.GetKeyDown(KeyCode.A))
        {
            StopAmbianceMenu();
        }
    }

    public void StartAmbianceMenu()
    {
        soundEvt[0].start();
    }

    /// <summary>
    /// The ambience ends with the menu, and its instances are freed; none are made before Start.
    /// </summary>
    void OnDestroy()
    {
        if (soundEvt == null)
            return;
        StopAmbianceMenu();
        foreach (EventInstance evt in soundEvt)
        {
            evt.release();
        }
    }

    public void StopAmbianceMenu()
    {
        PLAYBACK_STATE playbackState;

        soundEvt[0].getPlaybackState(out playbackState);

        if (IsPlaying(soundEvt[0]))
        {
            soundEvt[0].stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    public static bool IsPlaying(EventInstance instance)
    {
        PLAYBACK_STATE state;
        instance.getPlaybackState(out state);
        // Starting, playing and sustaining all count as playing, so a stop is only issued to an
        // instance that has not already begun stopping.
        return state != PLAYBACK_STATE.STOPPED && state != PLAYBACK_STATE.STOPPING;
    }
}
