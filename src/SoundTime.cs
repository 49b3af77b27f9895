/*
 * Plays three one-shot cues through FMOD. Start builds one event instance per configured path and
 * arms three flags. Each Start method plays its instance only while its flag is set, then clears
 * that flag. Only the third cue can be re-armed, through SetBesoinDeToi3, so the first two play at
 * most once per component lifetime. Every frame the three volumes follow the VFX volume and all
 * instances move to this object.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;

public class SoundTime : MonoBehaviour
{
    //String a set dans unity approprié a cet spécifique script son
    [EventRef]
    public string[] soundName;
    [SerializeField]
    private FMOD.Studio.EventInstance[] soundEvt;

    private bool besoinDeToi;
    private bool besoinDeToi2;
    private bool besoinDeToi3;

    private VolumeManager volumeManager;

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
        // At least three paths are needed, since indices 0 to 2 are read every frame. With VFX at
        // 0.5 the levels are 0.02, 0.035 and 0.05.
        soundEvt[0].setVolume(0.04f * volumeManager.setVolumeVFX);
        soundEvt[1].setVolume(0.07f * volumeManager.setVolumeVFX);
        soundEvt[2].setVolume(0.1f * volumeManager.setVolumeVFX);
    }
    // Start is called before the first frame update
    void Start()
    {
        volumeManager = Toolbox.Instance.Get<VolumeManager>();

        setTableauSound(soundName);

        besoinDeToi = true;
        besoinDeToi2 = true;
        besoinDeToi3 = true;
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
    /// Passing true lets StartDechargeBall play again; passing false blocks it until it is
    /// re-armed.
    /// </summary>
    public void SetBesoinDeToi3(bool _setBool)
    {
        besoinDeToi3 = _setBool;
    }


    public void StartChooseSkill()
    {
        if(besoinDeToi)
        {
            soundEvt[0].start();
            besoinDeToi = false;
        }
    }

    public void StartGame()
    {
        if (besoinDeToi2)
        {
            soundEvt[1].start();
            besoinDeToi2 = false;
        }
    }

    public void StartDechargeBall()
    {
        if (besoinDeToi3)
        {
            soundEvt[2].start();
            besoinDeToi3 = false;
        }
    }


    public void PlaySoundNormal(string _sound)
    {
        Toolbox.Instance.Get<SoundManagerBis>().PlaySound(_sound);
    }
}
