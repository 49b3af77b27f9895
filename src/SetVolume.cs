using UnityEngine;
using FMODUnity;

public class SetVolume : MonoBehaviour
{
    private StudioEventEmitter iWantSetVolume;

    private VolumeManager volumeManager;


    // Start is called before the first frame update
    void Start()
    {

        iWantSetVolume = GetComponent<StudioEventEmitter>();
        volumeManager = FindObjectOfType<VolumeManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame, so a change in VolumeManager's music volume is heard at once.
        iWantSetVolume.EventInstance.setVolume(1f * volumeManager.setVolumeMusic);
    }
}
