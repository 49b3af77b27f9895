/*
 * Drives the sport selection screen for the local player's team. Start gathers the child
 * SportButtons, loads the skill descriptions for the current language and restores the local
 * player's stored choice. Photon's player property callback then mirrors each teammate's
 * "PlayerSportSelection" value onto the buttons: the player's old button is freed first through
 * RemovePlayerSelection, then the new sport is selected. Only the local player's own selection
 * changes the name and description texts.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;

public class SportChoice : MonoBehaviourPunCallbacks
{
    public SportButton[] sportButtons;

    public Text nameSport;
    public Text descriptionSport;

    string descriptionBasket = "";
    string descriptionFootball = "";
    string descriptionRugby = "";

    LanguageManager languageManager;

    void Start()
    {   
        sportButtons = GetComponentsInChildren<SportButton>();

        //reset le texte de la description
        nameSport.text = "";
        descriptionSport.text = "";
        languageManager = Singleton<Toolbox>.Instance.Get<LanguageManager>();

        // Walks the "texts" entries and keeps the three skill strings of the entry whose language
        // matches; if several match the last wins, and if none match the descriptions stay empty.
        foreach (var data in Singleton<Toolbox>.Instance.Get<LanguageManager>().datas["texts"]) {
            SimpleJSON.JSONNode d = data;

            if (languageManager.gameLanguage == d["language"]) {
                descriptionBasket = d["basketSkill"];
                descriptionFootball = d["footballSkill"];
                descriptionRugby = d["rugbySkill"];
            }
        }

        // restaure le sport déjà choisi par le joueur local
        if (PhotonNetwork.LocalPlayer.CustomProperties.ContainsKey("PlayerSportSelection")) {

            object sportSelected;
            if (PhotonNetwork.LocalPlayer.CustomProperties.TryGetValue("PlayerSportSelection", out sportSelected)) {
                PlayerManager.TypeSports type = (PlayerManager.TypeSports)sportSelected;
                SelectSport(type, PhotonNetwork.LocalPlayer);
            }
        }
      
    }


    /// <summary>
    /// Marks every button of the given sport as held by the player; buttons of other sports are
    /// left as they are, so callers free a player's previous button first.
    /// </summary>
    public void SelectSport(PlayerManager.TypeSports _sport, Photon.Realtime.Player _player) {
     
        for (int i = 0; i < sportButtons.Length; i++) {
            if(sportButtons[i].typeSports == _sport) {
                sportButtons[i].SelectButton(_player);
            }
        }

        if (_player == PhotonNetwork.LocalPlayer) {
            //reset le texte de la description
            if(_sport == PlayerManager.TypeSports.NotSelected) {
                nameSport.text = "";
                descriptionSport.text ="";
            }else {
                // The enum name is shown as the sport's title.
                nameSport.text = _sport.ToString();

                switch (_sport) {
                    case PlayerManager.TypeSports.NotSelected:
                        break;
                    case PlayerManager.TypeSports.Basketball:
                        descriptionSport.text = descriptionBasket;
                        break;
                    case PlayerManager.TypeSports.Football:
                        descriptionSport.text = descriptionFootball;
                        break;
                    case PlayerManager.TypeSports.Rugby:
                        descriptionSport.text = descriptionRugby;
                        break;
                    default:
                        break;
                }
                
            }
        }
       
    }

    public void DeselectSport(PlayerManager.TypeSports _sport) {

        for (int i = 0; i < sportButtons.Length; i++) {
            if (sportButtons[i].typeSports == _sport) {
                sportButtons[i].DeselectButton();
            }
        }
    }


    public override void OnPlayerPropertiesUpdate(Photon.Realtime.Player targetPlayer, ExitGames.Client.Photon.Hashtable changedProps) {

        if (changedProps.ContainsKey("PlayerSportSelection")) {

            // Frees the player's previous button before the new choice is applied, so the old
            // sport is released first.
            RemovePlayerSelection(targetPlayer);

            object sportSelected;
            if (targetPlayer.CustomProperties.TryGetValue("PlayerSportSelection", out sportSelected)) {
                PlayerManager.TypeSports type = (PlayerManager.TypeSports)sportSelected;

                foreach (var player in NetworkGameManager.sInstance.playerList) {
                    // Only players on the local player's team are shown; an opponent's change
                    // still frees their button but selects nothing.
                    if(player.photonView.Owner == targetPlayer && player.team == NetworkGameManager.sInstance.localGamePlayer.team) {
                        SelectSport(type, targetPlayer);
                    }
                }     
               
            }
        }   
    }


    public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer) {

        RemovePlayerSelection(otherPlayer);
    
    }


    /// <summary>
    /// Frees every button whose recorded player is the given one, used when a player changes sport
    /// or leaves the room.
    /// </summary>
    void RemovePlayerSelection(Photon.Realtime.Player _player) {

        foreach (SportButton sportButton in sportButtons) {
            if(sportButton.player == _player) {
                sportButton.DeselectButton();
            }
        }
    }
}
