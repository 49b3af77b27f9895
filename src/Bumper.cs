/// <summary>
/// Launches objects tagged Player that enter this trigger upward by setting their vertical velocity
/// to power. A PlayerTuto gets only the vertical velocity. A SportsMan is also flagged as bumping
/// and has its lastMove set to its current facing. It also loses its forward velocity unless
/// keepVelocity is set. Leaving the trigger clears the SportsMan bumping flag.
/// </summary>
public class Bumper : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField] private bool keepVelocity;
    [UnityEngine.SerializeField] private float power = 20f;
    private UnityEngine.Vector3 direction;

    private void Start()
    {

    }

    private void OnTriggerEnter(UnityEngine.Collider other)
    {
        if (other.tag == "Player")
        {
            if (other.GetComponent<PlayerTuto>() != null)
            {
                other.gameObject.GetComponent<PlayerTuto>().verticalVelocity = power;
            }
            else if(other.GetComponent<SportsMan>() != null)
            {
                other.gameObject.GetComponent<SportsMan>().isBumping = true;
                direction = other.gameObject.transform.forward;
                if(keepVelocity)
                {
                    other.gameObject.GetComponent<SportsMan>().lastMove = direction;
                }              
                else
                {
                    other.gameObject.GetComponent<SportsMan>().lastMove = direction;
                    other.gameObject.GetComponent<SportsMan>().forwardVelocity = 0;
                }                
                other.gameObject.GetComponent<SportsMan>().verticalVelocity = power;
            }
        }
    }

    /// <summary>
    /// Only SportsMan carries the bumping flag, so a PlayerTuto needs no cleanup on exit.
    /// </summary>
    private void OnTriggerExit(UnityEngine.Collider other)
    {
        if (other.tag == "Player")
        {
            if(other.GetComponent<SportsMan>() != null)
            {
                other.gameObject.GetComponent<SportsMan>().isBumping = false;
            }
        }
    }
}
