/*
 * When an object tagged Player enters the trigger, moves the ball's respawn point to the one named
 * by zoneName.
 */
using UnityEngine;

public class ZoneTutoBallRespawn : MonoBehaviour
{
    public Bounce ballBounce;
    public string zoneName;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && zoneName != null)
        {
            ballBounce.ChangeRespawnPosition(zoneName);
        }
    }
}
