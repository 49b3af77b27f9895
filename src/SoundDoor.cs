using FMODUnity;
using FMOD.Studio;
using UnityEngine;

/// <summary>
/// Door sound played once per object; later calls are ignored.
/// </summary>
public class SoundDoor : MonoBehaviour
{
    //String a set dans unity approprié a cet spécifique script son
    [EventRef]
    public string[] soundName;
    [SerializeField]
    private FMOD.Studio.EventInstance[] soundEvt;

    private VolumeManager volumeManager;

    private bool besoinDeToi;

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
        // The 0.1 factor keeps the door quiet: an effects setting of 0.8 gives volume 0.08.
        soundEvt[0].setVolume(0.1f * volumeManager.setVolumeVFX);
    }
    // Start is called before the first frame update
    void Start()
    {
        volumeManager = Toolbox.Instance.Get<VolumeManager>();

        setTableauSound(soundName);

        // Set in Start, so a StartOpenDoor call before Start plays nothing.
        besoinDeToi = true;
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

        for (int i = 0; i < soundName.Length; i++)
        {
            soundEvt[i].set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        }
    }

    /// <summary>
    /// Plays only the first time; besoinDeToi is never set back to true here.
    /// </summary>
    public void StartOpenDoor()
    {
        if(besoinDeToi)
        {
            soundEvt[0].start();
            besoinDeToi = false;
        }
    }


    public void PlaySoundNormal(string _sound)
    {
        Toolbox.Instance.Get<SoundManagerBis>().PlaySound(_sound);
    }
}
