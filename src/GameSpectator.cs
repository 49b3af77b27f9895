using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

/// <summary>
/// One per spectating client, on the NetworkGameSpectator prefab. The local one starts in the free
/// view; RB follows the next player's sports man, B goes back to the free view.
/// </summary>
public class GameSpectator : MonoBehaviourPun
{
    public Player player;
    public SportsMan currentView;
    public bool isFree = true;
    public BoolEvent OnViewChanged = new BoolEvent();

    private int viewIndex = -1;

    void Start()
    {
        player = photonView.Owner;
        NetworkGameManager.sInstance.AddGameSpectator(this);

        if (player.IsLocal)
        {
            NetworkGameManager.sInstance.localGameSpectator = this;
            SwitchToFreeView();
        }
    }

    void Update()
    {
        if (!player.IsLocal)
        {
            return;
        }

        if (Input.GetButtonDown("RB_Button"))
        {
            SwitchToNextPlayer();
        }
        else if (Input.GetButtonDown("B_Button"))
        {
            SwitchToFreeView();
        }
    }

    /// <summary>
    /// Follows the sports man of the next game player that has one; nothing happens when none has.
    /// </summary>
    void SwitchToNextPlayer()
    {
        var players = NetworkGameManager.sInstance.playerList;
        for (int i = 1; i <= players.Count; i++)
        {
            int index = (viewIndex + i) % players.Count;
            if (players[index].sportsMan != null)
            {
                SetView(players[index].sportsMan);
                viewIndex = index;
                isFree = false;
                OnViewChanged.Invoke(false);
                return;
            }
        }
    }

    public void SwitchToFreeView()
    {
        SetView(null);
        isFree = true;

        NetworkGameManager manager = NetworkGameManager.sInstance;
        if (manager.posCamSpawn != null)
        {
            manager.MainCam.transform.position = manager.posCamSpawn.transform.position;
            manager.MainCam.transform.rotation = manager.posCamSpawn.transform.rotation;
        }
        OnViewChanged.Invoke(true);
    }

    void SetView(SportsMan sportsMan)
    {
        if (currentView != null)
        {
            currentView.vcamFreeLook.SetActive(false);
        }
        currentView = sportsMan;
        if (currentView != null)
        {
            currentView.vcamFreeLook.SetActive(true);
        }
    }
}
