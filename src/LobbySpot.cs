using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

/// <summary>
/// Base spot. Spots with idTeam -1 hold players who have no team.
/// </summary>
public class LobbySpot : MonoBehaviourPunCallbacks
{
    [Header("Spot References")]
    public int idTeam = -1;

    protected Player player;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual void SetPlayer(Player _player)
    {
        player = _player;
    }

    /// <summary>
    /// A spot is free exactly when it has no player.
    /// </summary>
    public virtual bool IsEmpty()
    {
        return player == null;
    }

    public virtual void OnSpotClicked()
    {
    }

    public virtual void SetReady(bool _ready)
    {

    }
}
