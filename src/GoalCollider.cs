/*
 * Trigger that activates the base when the player entering it holds the ball with no charge. It
 * sets TriggeredCollider, hides lightSystem and sets "Activated" on the first child's Animator.
 */
using UnityEngine;

public class GoalCollider : MonoBehaviour
{
    bool triggeredCollider;
    public bool TriggeredCollider { get => triggeredCollider; set => triggeredCollider = value; }
    public GameObject lightSystem;

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            // Assumes the player has a UnitsTuto parent whose ball carries a Bounce.
            if (other.GetComponentInParent<UnitsTuto>().ball.GetComponent<Bounce>().CheckIfPlayerHasBall(other.gameObject))
            {
                if (other.GetComponentInParent<UnitsTuto>().ball.GetComponent<Bounce>().chargeBall == 0)
                {
                    triggeredCollider = true;
                    lightSystem.SetActive(false);
                    transform.GetChild(0).GetComponent<Animator>().SetBool("Activated", true);
                }
            }
        }
    }
}
