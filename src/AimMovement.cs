public class AimMovement : UnityEngine.MonoBehaviour
{
    public PlayerTuto player;
    public UnityEngine.GameObject RaltatoCameraNul;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Places the marker 40 units ahead of the player along the camera's forward, so it follows
        // camera pitch as well as yaw.
        transform.position = player.transform.position + RaltatoCameraNul.transform.forward * 40;
    }
}
