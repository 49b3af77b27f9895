public class CameraTarget : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform target;
    // Update is called once per frame
    void Update()
    {
        // With no target the object stays where it is; otherwise it copies the target's full pose
        // every frame.
        if (target != null)
        {
            transform.position = target.position;
            transform.rotation = target.rotation;
        }
    }
}
