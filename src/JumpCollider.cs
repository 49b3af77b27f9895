/*
 * Latches TriggeredCollider to true once a collider tagged Player enters the trigger; this class
 * never sets it back to false.
 */
using UnityEngine;

public class JumpCollider : MonoBehaviour
{
    bool triggeredCollider;
    public bool TriggeredCollider { get => triggeredCollider; set => triggeredCollider = value; }

    public GameObject player;
    public TutorialsManager tutorialManager;

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            triggeredCollider = true;
        }
    }
}
