using UnityEngine;

public class CameraListner : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       // The listener is handed over only when a SoundManagerBis is registered.
       if(Singleton<Toolbox>.Instance.Get<SoundManagerBis>() != null)
        {
            Singleton<Toolbox>.Instance.Get<SoundManagerBis>().listner = this.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
