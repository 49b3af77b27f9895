/*
 * Sets TriggeredCollider when a collider tagged Player enters; it stays true unless reset through
 * the property setter.
 */
using UnityEngine;

public class SlideCollider : MonoBehaviour
{
    bool triggeredCollider;
    public bool TriggeredCollider { get => triggeredCollider; set => triggeredCollider = value; }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            triggeredCollider = true;
        }
    }
}
