using FMODUnity;
using FMOD.Studio;
using UnityEngine;

/// <summary>
/// Button sounds: index 0 is the click, index 1 the hover, both at 90% of the effects volume.
/// </summary>
public class SoundButton : MonoBehaviour
{
    //String a set dans unity approprié a cet spécifique script son
    [EventRef]
    public string[] soundName;
    [SerializeField]
    private FMOD.Studio.EventInstance[] soundEvt;

    private VolumeManager volumeManager;
   
    /// <summary>
    /// soundName needs at least two entries, or the volume update throws every frame.
    /// </summary>
    public void setTableauSound(string[] _soundName)
    {
        soundName = _soundName;
        soundEvt = new FMOD.Studio.EventInstance[soundName.Length];

        for (int i = 0; i < soundName.Length; i++)
        {
            soundEvt[i] = RuntimeManager.CreateInstance(soundName[i]);
        }
    }

    public void UpdateSoundVolume()
    {
        soundEvt[0].setVolume(0.9f * volumeManager.setVolumeVFX);
        soundEvt[1].setVolume(0.9f * volumeManager.setVolumeVFX);
    }
    // Start is called before the first frame update
    void Start()
    {
        volumeManager = Toolbox.Instance.Get<VolumeManager>();

        setTableauSound(soundName);
    }

    /// <summary>
    /// The event instances are freed with this object; one still playing ends first. None are made
    /// before Start.
    /// </summary>
    void OnDestroy()
    {
        if (soundEvt == null)
            return;
        foreach (EventInstance evt in soundEvt)
        {
            evt.release();
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSoundVolume();

        // The events follow the button's position every frame.
        for (int i = 0; i < soundName.Length; i++)
        {
            soundEvt[i].set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        }
    }


    public void StartClick()
    {
        soundEvt[0].start();
    }

    public void StartPass()
    {
        soundEvt[1].start();
    }

    public void PlaySoundNormal(string _sound)
    {
        Toolbox.Instance.Get<SoundManagerBis>().PlaySound(_sound);
    }
}
