using UnityEngine;

public class VolumeManager : MonoBehaviour
{
    public float setVolumeVFX;
    public float setVolumeMusic;

    public bool songGoalMore;
    // Start is called before the first frame update
    void Start()
    {
        // Start resets both volumes to full, overwriting any value set earlier.
        setVolumeVFX = 1f;
        setVolumeMusic = 1f;
    }

    // Update is called once per frame
    void Update()
    {
        // T toggles songGoalMore in every scene, since this manager lives under the persistent
        // Toolbox.
        if (Input.GetKeyDown(KeyCode.T))
        {
            if (this.songGoalMore == false)
            {
                songGoalMore = true;
            }
            else
            {
                songGoalMore = false;
            }
        }
    }
}
