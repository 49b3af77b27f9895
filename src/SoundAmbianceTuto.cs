using FMODUnity;
using FMOD.Studio;
using UnityEngine;

/// <summary>
/// Tutorial ambience on the first event, at 5% of the music volume; it starts in Start, with the
/// tutorial.
/// </summary>
public class SoundAmbianceTuto : MonoBehaviour
{
    //String a set dans unity approprié a cet spécifique script son
    [EventRef]
    public string[] soundName;
    public FMOD.Studio.EventInstance[] soundEvt;
    [SerializeField]
    private GameObject gameObject;
    private SceneManagerBis sceneManagerBis;

    private VolumeManager volumeManager;

    private float temp;
    private bool besoin;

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
            soundEvt[i].set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        }
    }

    public void UpdateSoundVolume()
    {
        // The 0.05 factor keeps the ambience quiet: a music setting of 1 gives volume 0.05.
        soundEvt[0].setVolume(0.05f * volumeManager.setVolumeMusic);
    }

    // Start is called before the first frame update
    void Start()
    {
        volumeManager = Toolbox.Instance.Get<VolumeManager>();
        setTableauSound(gameObject, soundName);
        StartAmbianceTuto();

        sceneManagerBis = FindObjectOfType<SceneManagerBis>();

        temp = 0;
        besoin = false;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSoundVolume();
    }

    public void StartAmbianceTuto()
    {
        soundEvt[0].start();
    }

    /// <summary>
    /// Stops the ambience whether it is still starting or already playing.
    /// </summary>
    public void StopAmbianceTuto()
    {
        PLAYBACK_STATE playbackState;

        soundEvt[0].getPlaybackState(out playbackState);

        if(playbackState != PLAYBACK_STATE.STOPPED)
        {
            soundEvt[0].stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    /// <summary>
    /// The ambience ends with the tutorial, and its instances are freed; none are made before Start.
    /// </summary>
    void OnDestroy()
    {
        if (soundEvt == null)
            return;
        StopAmbianceTuto();
        foreach (EventInstance evt in soundEvt)
        {
            evt.release();
        }
    }


}
