using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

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

    /// <summary>
    /// The spot's child Text shows the player's nickname, or nothing when the spot is free.
    /// </summary>
    public virtual void SetPlayer(Player _player)
    {
        player = _player;
        GetComponentInChildren<Text>(true).text = _player != null ? _player.NickName : "";
    }

    /// <summary>
    /// A spot is free exactly when it has no player.
    /// </summary>
    public virtual bool IsEmpty()
    {
        return player == null;
    }

    /// <summary>
    /// A click on a free spot of a team with room publishes that team for the local player.
    /// </summary>
    public virtual void OnSpotClicked()
    {
        LobbySpotManager manager = GetComponentInParent<LobbySpotManager>();
        if (IsEmpty() && manager.IsTeamValid(idTeam))
        {
            manager.SetPlayerTeamHacktable(PhotonNetwork.LocalPlayer, idTeam);
        }
    }

    public virtual void SetReady(bool _ready)
    {

    }
}
