/*
 * One sport's button in the selection screen: clicking it asks the master client over an RPC to
 * set or clear the local player's sport, and SportChoice calls SelectButton or DeselectButton to
 * show who holds it.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using Photon.Realtime;

public class SportButton : MonoBehaviour
{
    Button button;
    AnimButtonScale animButton;
    public Photon.Realtime.Player player; 

    public Image iconSport;
    public PlayerManager.TypeSports typeSports;
    public Color colorTeamate;
    public Color colorLocalPlayer;

    void Awake() {
        button = GetComponentInChildren<Button>();
        animButton = GetComponent<AnimButtonScale>();
        button.onClick.AddListener(() => ButtonClick());
      
    }



    private void ButtonClick() {

        if (NetworkGameManager.sInstance.localGamePlayer != null) {
            if (NetworkGameManager.sInstance.localGamePlayer.typeSports != typeSports) {
                // Another sport is currently held, so ask the master client to switch to this one.
                NetworkGameManager.sInstance.localGamePlayer.photonView.RPC("CmdAskSport", RpcTarget.MasterClient, (int)typeSports);
            }
            else {
                // Clicking the sport already held sends 0 instead, toggling the choice off.
                NetworkGameManager.sInstance.localGamePlayer.photonView.RPC("CmdAskSport", RpcTarget.MasterClient, 0);
            }
        }
    }



    public void SelectButton(Photon.Realtime.Player _player) {

        player = _player;

        // A button held by another player is locked and tinted in the teammate colour, so the
        // local player cannot take it.
        if (PhotonNetwork.LocalPlayer != player) {
            button.interactable = false;
            
            iconSport.color = colorTeamate;
            animButton.Deselected(true);
            return;
        }
      
        animButton.Selected(true);
        iconSport.color = colorLocalPlayer;
   
    }

    public void DeselectButton() {
        button.interactable = true;
        player = null;
        animButton.Default();
        iconSport.color = Color.white;
      
    }


}
