/*
 * Turns off the "Activated" flag on this object's Animator when called.
 */
using UnityEngine;

public class DeactivateBase : MonoBehaviour
{
    public void DeActivate()
    {
        GetComponent<Animator>().SetBool("Activated", false);
    }
}
