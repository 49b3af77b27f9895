/*
 * Respawns what touches this volume, handling trigger entries and collisions identically. With
 * respawnPlayer set, a touching SportsMan is respawned through NetworkGameManager.SpawnPlayer on
 * whichever client detects it.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

public class RespawnZone : MonoBehaviour
{
    public bool respawnPlayer;
    public bool respawnBall;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (respawnPlayer&&other.gameObject.GetComponent<SportsMan>() !=null)
        {
            NetworkGameManager.sInstance.SpawnPlayer(other.gameObject.GetComponent<SportsMan>());
           
        }
        // Only the Photon master client goes on to the ball check, so SpawnBall is requested by
        // one client.
        if (!PhotonNetwork.IsMasterClient) return;
        Debug.Log("CollisionRespawnTrigger");
        if (respawnBall&&other.gameObject.GetComponent<NetworkBall>() !=null)
        {
            NetworkGameManager.sInstance.SpawnBall();
        }
    }
    
    void OnCollisionEnter(Collision collision)
    {
        
        if (respawnPlayer&&collision.collider.gameObject.GetComponent<SportsMan>() !=null)
        {
            NetworkGameManager.sInstance.SpawnPlayer(collision.collider.gameObject.GetComponent<SportsMan>());
           
        }
        if (!PhotonNetwork.IsMasterClient) return;
        Debug.Log("CollisionRespawnCollision");
        if (respawnBall&&collision.collider.gameObject.GetComponent<NetworkBall>() !=null)
        {
            NetworkGameManager.sInstance.SpawnBall();
        }
    }
}
