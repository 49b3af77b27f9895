using UnityEngine;
using FMODUnity;

public class MusicPlayer : MonoBehaviour
{
    [EventRef]
    public string musicName;




    void Start()
    {
        // Needs a SoundManagerBis registered in the Toolbox before this Start runs.
        Singleton<Toolbox>.Instance.Get<SoundManagerBis>().PlayMusic(musicName);
    }
}
