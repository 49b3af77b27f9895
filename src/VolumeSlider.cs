/*
 * Writes a slider's value into the shared VolumeManager as music or effects volume. UI events call
 * the matching setter after Start has fetched the manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeSlider : MonoBehaviour
{
    public Slider slider;
    private VolumeManager volumeManager;
    // Start is called before the first frame update
    void Start()
    {
        volumeManager = Singleton<Toolbox>.Instance.Get<VolumeManager>();
    }

    public void SetVolumeMusic()
    {
        volumeManager.setVolumeMusic = slider.value;
    }

    public void SetVolumeVFX()
    {
        volumeManager.setVolumeVFX = slider.value;
    }
}
