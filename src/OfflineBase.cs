/*
 * Implements a charging base that fires once. When a SportsMan carrying a ball with a NetworkBall
 * enters the trigger, the base plays its Activated animation, starts the ball's charging effect
 * for the ball's team and tints the beacon. It then clears `activated`, so later entries do
 * nothing. The Activated property reads and writes that same flag.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Serialization;

public class OfflineBase : MonoBehaviour
{
    private bool activated = true;
    public bool Activated
    {
        get
        {
            return activated;
        }
        set
        {
            activated = value;
        }
    }
    public Color redBase;
    public Color blueBase;
    public ParticleSystem lightBeacon;
    SoundPlayer soundPlayer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        SportsMan _sportsMan = other.GetComponent<SportsMan>();
        if (_sportsMan && _sportsMan.ballChild != null)
        {
            NetworkBall _networkBall = _sportsMan.ballChild.GetComponent<NetworkBall>();
            OfflineBall _offlineBall = _sportsMan.ballChild.GetComponent<OfflineBall>();
            
            if (_networkBall != null && activated && _networkBall)
                if (_networkBall.idTeam != -1)
                {
                    transform.GetChild(0).GetComponent<Animator>().SetBool("Activated", true);
                    _offlineBall.ActivateCharging(_networkBall.idTeam);
                    switch (_networkBall.idTeam)
                    {
                        case 0:
                            lightBeacon.startColor = redBase;
                            break;
                        case 1:
                            lightBeacon.startColor = blueBase;
                            break;
                    }

                    activated = false;
                }
        }

    }
}
