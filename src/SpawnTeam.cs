/*
 * Holds one team's spawn points: either looked up by index, or handed out as the first free slot
 * recorded per player object.
 */
using UnityEngine;

public class SpawnTeam : MonoBehaviour
{

    public Transform[] spawnPos = new Transform[3];

    public GameObject[] playerPlaced = new GameObject[3];

    /// <summary>
    /// Any slot this player already holds is freed first, then the first empty slot is claimed.
    /// Example: [A, null, B] asked for A gives [A, null, B] with slot 0. The method returns null if
    /// every slot belongs to someone else.
    /// </summary>
    public Transform GetSpawn(GameObject _player)
    {
        // Clean places
        for (int i = 0; i < spawnPos.Length; i++)
        {
            if (playerPlaced[i] == _player)
            {
                playerPlaced[i] = null;
            }
        }

        for (int i = 0; i < spawnPos.Length; i++)
        {
            if (playerPlaced[i] == null)
            {
                playerPlaced[i] = _player;
                return spawnPos[i];
            }
        }
        return null;

    }

    /// <summary>
    /// Indices outside the spawnPos array return null.
    /// </summary>
    public Transform GetSpawn(int id)
    {
        if(id < spawnPos.Length && id >= 0)
        return spawnPos[id];
        return null;
    }
}
