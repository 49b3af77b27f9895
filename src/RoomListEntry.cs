using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One room of the lobby's room list: its name, its "count / max" players, and a button that
/// joins it.
/// </summary>
public class RoomListEntry : MonoBehaviour
{
    public Text RoomNameText;
    public Text RoomPlayersText;
    public Button JoinRoomButton;

    private string roomName;

    void Start()
    {
        JoinRoomButton.onClick.AddListener(() => PhotonNetwork.JoinRoom(roomName));
    }

    public void Initialize(string name, byte currentPlayers, byte maxPlayers)
    {
        roomName = name;
        RoomNameText.text = name;
        RoomPlayersText.text = currentPlayers + " / " + maxPlayers;
    }
}
