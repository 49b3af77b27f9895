/*
 * Holds a player character's FMOD sound effects. Start builds one event instance per configured
 * event path in inspector order, and each Start method starts the instance at a fixed index.
 * Update scales the volumes of the first sixteen instances by the VFX volume, each with its own
 * factor, and moves every instance to this object each frame. Indices 0 to 2 are read in every
 * Update, so at least three paths must be configured, and each start method needs its index to
 * exist. PlaySound3D and PlaySoundNormal skip these instances and go through the SoundManagerBis
 * from the Toolbox.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    //String a set dans unity approprié a cet spécifique script son
    [EventRef]
    public string[] soundName;
    [SerializeField]
    private FMOD.Studio.EventInstance[] soundEvt;

    private VolumeManager volumeManager;

    /// <summary>
    /// The order of the names fixes which index, and so which start method, plays each event.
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

    private void Start()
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

    /// <summary>
    /// Volumes are reapplied every frame, so a change to the VFX setting is heard on the next
    /// frame. For example, with setVolumeVFX at 0.8 the slide plays at 0.15 × 0.8 = 0.12.
    /// </summary>
    private void Update()
    {
        soundEvt[0].setVolume(0.15f * volumeManager.setVolumeVFX); //Slide
        soundEvt[1].setVolume(0.05f * volumeManager.setVolumeVFX); //PAS1
        soundEvt[2].setVolume(0.05f * volumeManager.setVolumeVFX); //PAS2
        // Each guard of the form n < Length lets an array of three to fifteen entries skip the
        // slots it lacks.
        if(3 < soundEvt.Length)
            soundEvt[3].setVolume(0.03f * volumeManager.setVolumeVFX); 

        if (4 < soundEvt.Length)
            soundEvt[4].setVolume(0.1f * volumeManager.setVolumeVFX);

        if (5 < soundEvt.Length)
            soundEvt[5].setVolume(0.3f *volumeManager.setVolumeVFX);// Ult rugby

        if (6 < soundEvt.Length)
            soundEvt[6].setVolume(0.9f * volumeManager.setVolumeVFX);// Ready For ULt

        if (7 < soundEvt.Length)
            soundEvt[7].setVolume(0.08f * volumeManager.setVolumeVFX); // Tackle

        if (8 < soundEvt.Length)
            soundEvt[8].setVolume(0.08f * volumeManager.setVolumeVFX); // Ult Basket

        if (9 < soundEvt.Length)
            soundEvt[9].setVolume(0.5f * volumeManager.setVolumeVFX);// Spawn Ball

        if (10 < soundEvt.Length)
            soundEvt[10].setVolume(0.5f * volumeManager.setVolumeVFX);// Launching Ball
        
        if (11 < soundEvt.Length)
            soundEvt[11].setVolume(0.5f * volumeManager.setVolumeVFX);// VICTOOOOORY

        if (12 < soundEvt.Length)
            soundEvt[12].setVolume(0.3f * volumeManager.setVolumeVFX);// Ult Footba

        if (13 < soundEvt.Length)
            soundEvt[13].setVolume(0.03f * volumeManager.setVolumeVFX);// wall ride 

        if (14 < soundEvt.Length)
            soundEvt[14].setVolume(0.9f * volumeManager.setVolumeVFX);// jolie mort

        if (15 < soundEvt.Length)
            soundEvt[15].setVolume(0.9f * volumeManager.setVolumeVFX);// Prend Un Tackle

        // Loops over soundName's length, which matches soundEvt's because setTableauSound sets
        // both together.
        for (int i = 0; i < soundName.Length; i++)
        {
            soundEvt[i].set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        }
    }

    //0
    public void StartSlide()
    {
        soundEvt[0].start();
    }

    //1
    public void StartMarche1()
    {
        soundEvt[1].start();
    }

    //2
    public void StartPAS2()
    {
        soundEvt[2].start();
    }

    //3
    public void StartGoal()
    {
        soundEvt[3].start();
    }

    //4
    public void StartBalise()
    {
        soundEvt[4].start();
    }

    //5
    public void StartUltRugby()
    {
        soundEvt[5].start();
    }

    //6
    public void StartReadyForUlt()
    {
        soundEvt[6].start();
    }

    //7
    public void StartTackle()
    {
        soundEvt[7].start();
    }

    //8
    public void StartUltBasket()
    {
        soundEvt[8].start();
    }

    //9
    public void StartSpawnBall()
    {
        soundEvt[9].start();
    }

    //10
    public void StartLaunchingBall()
    {
        soundEvt[10].start();
    }

    //11
    public void StartVictory()
    {
        soundEvt[11].start();
    }

    //12
    public void StartUltFootBall()
    {
        soundEvt[12].start();
    }

    //13
    public void StartWallRide()
    {
        soundEvt[13].start();
    }
    //14
    public void StartJolieMort()
    {
        soundEvt[14].start();
    }

    //15
    public void StartPrendUnTackle()
    {
        soundEvt[15].start();
    }

    /// <summary>
    /// Plays a named sound through the SoundManagerBis from the Toolbox, at this object's current
    /// position.
    /// </summary>
    public void PlaySound3D(string _sound)
    {
        Toolbox.Instance.Get<SoundManagerBis>().PlaySound(_sound,transform.position);
    }

    /// <summary>
    /// Same path as PlaySound3D, but no position is passed.
    /// </summary>
    public void PlaySoundNormal(string _sound)
    {
        Toolbox.Instance.Get<SoundManagerBis>().PlaySound(_sound);
    }
}
