/*
 * Builds the selection screen's player panels when enabled and removes them when disabled.
 * OnEnable looks for the local player in the game manager's teams. A team member gets their own
 * panel first, then one for each teammate, in the player area with the choice controls shown. A
 * client in no team gets a panel for every player of every team in the spectator area. Panels for
 * players who leave the room are removed.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class SelectionAbilitesPanel : MonoBehaviourPunCallbacks
{
    public GameObject prefabsPlayerSelectionInfo;
    public GameObject playerChoice;
    public GameObject playersInfoContent;
    public GameObject spectatorInfoContent;
    List<PlayerSelectionInfo> playerPanelList;

    Team localTeam = null;

    public override void OnEnable()
    {
        // The base calls register and unregister this object for Photon callbacks, so
        // OnPlayerLeftRoom fires only while the panel is enabled.
        base.OnEnable();
        playerPanelList = new List<PlayerSelectionInfo>();
        localTeam = null;
        foreach (var team in NetworkGameManager.sInstance.teams)
        {
            if(team.ContainsPlayer(PhotonNetwork.LocalPlayer))
            {
                localTeam = team;
            }
        }
        if(localTeam != null)
        {
            InitForPlayer();
        }
        else
        {
            InitForSpectator();
        }
    }

    void InitForPlayer()
    {
        AddPlayerPanel(PhotonNetwork.LocalPlayer,playersInfoContent);
        foreach (var player in PhotonNetwork.PlayerListOthers)
        {
            if(localTeam.ContainsPlayer(player))
            {
                AddPlayerPanel(player,playersInfoContent);
            }
        }
        playersInfoContent.SetActive(true);
        playerChoice.SetActive(true);
        spectatorInfoContent.SetActive(false);
    }

    void InitForSpectator()
    {
        foreach (var team in NetworkGameManager.sInstance.teams)
        {
            Debug.Log(team.GetNbPlayer());
            for (int i = 0; i < team.GetNbPlayer(); i++)
            {
                AddPlayerPanel(team.GetPlayer(i),spectatorInfoContent);
            }
        }
        playersInfoContent.SetActive(false);
        playerChoice.SetActive(false);
        spectatorInfoContent.SetActive(true);
    }
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        foreach (var playerPanel in playerPanelList)
        {
            if(playerPanel.player == otherPlayer)
            {
                playerPanelList.Remove(playerPanel);
                Destroy(playerPanel.gameObject);
                // Returning right after Remove matters, because continuing the foreach over a
                // modified list would throw.
                return;
            }
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        if(playerPanelList == null)
            return;
        foreach (var playerPanel in playerPanelList)
        {
            Destroy(playerPanel.gameObject);
        }
        playerPanelList.Clear();
        // Clearing the pool destroys the previews the panels were using, so the next enable starts
        // with fresh ones.
        if(PreviewCharacterManager.sInstance != null)
            PreviewCharacterManager.sInstance.ClearPreviews();
    }

    void AddPlayerPanel(Player player,GameObject content)
    {
        GameObject newPanel = Instantiate(prefabsPlayerSelectionInfo,content.transform);
        PlayerSelectionInfo newPlayerInfo = newPanel.GetComponent<PlayerSelectionInfo>();
        // Only the Photon player is set here; the panel finds its GamePlayer and preview itself
        // from its own Start.
        newPlayerInfo.player = player;
        playerPanelList.Add(newPlayerInfo);
    }
}
