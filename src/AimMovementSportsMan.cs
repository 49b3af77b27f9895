public class AimMovementSportsMAn : UnityEngine.MonoBehaviour
{
    public SportsMan player;
    public UnityEngine.GameObject RaltatoCameraNul;
    /// <summary>
    /// Lifts the marker 5 units above the point 40 units ahead.
    /// </summary>
    UnityEngine.Vector3 offset = new UnityEngine.Vector3(0, 5, 0);

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.position = player.transform.position + RaltatoCameraNul.transform.forward * 40 + offset;
    }
}
