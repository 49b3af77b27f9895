/*
 * Toggles between character ids 0 and 1 with two buttons and stores the choice in the local Photon
 * player's "PlayerCharacterID" custom property. Start restores a stored id, or writes 0 if none
 * exists. Each click flips the id and publishes it, and OnPlayerPropertiesUpdate re-applies the id
 * when the local player's property changes. SetCharacter disables the chosen button and gives it
 * the selected scale, so only the other button can be clicked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class CharacterChoice : MonoBehaviourPunCallbacks
{
    public Button ManButton;
    public Button WomanButton;

    private int IdChar;

    void Start()
    {
        object chosenCharID;
        if (PhotonNetwork.LocalPlayer.CustomProperties.TryGetValue("PlayerCharacterID", out chosenCharID))
        {
            SetCharacter((int)chosenCharID);
        }
        else
        {
            SetCharacter(0);
            var h = new Hashtable { { "PlayerCharacterID", IdChar } };
            PhotonNetwork.LocalPlayer.SetCustomProperties(h);
        }

        ManButton.onClick.AddListener(OnCharacterButtonCliked);
        WomanButton.onClick.AddListener(OnCharacterButtonCliked);

    }
    void OnCharacterButtonCliked()
    {
        // Both buttons share this handler, which works because the chosen button is not
        // interactable, so a click always comes from the other one: IdChar 0 becomes 1, and 1
        // becomes 0.
        var toSelect = IdChar == 0 ? 1 : 0;
        SetCharacter(toSelect);

        var h = new Hashtable { { "PlayerCharacterID", IdChar } };
        PhotonNetwork.LocalPlayer.SetCustomProperties(h);
    }

    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        if (targetPlayer != PhotonNetwork.LocalPlayer)
        {
            return;
        }
        object characterId;
        if (changedProps.TryGetValue("PlayerCharacterID", out characterId))
        {
            // Skipping an unchanged id avoids restarting the button scale animations for a
            // property update this script published itself.
            if ((int)characterId != IdChar)
            {
                SetCharacter((int)characterId);
            }
        }
    }

    void SetCharacter(int _id)
    {
        if (_id == 0)
        {
            ManButton.interactable = false;
            WomanButton.interactable = true;

            ManButton.GetComponent<AnimButtonScale>().Selected();
            WomanButton.GetComponent<AnimButtonScale>().Default();
        }
        else if (_id == 1)
        {
            ManButton.interactable = true;
            WomanButton.interactable = false;

            ManButton.GetComponent<AnimButtonScale>().Default();
            WomanButton.GetComponent<AnimButtonScale>().Selected();
        }

        // An id other than 0 or 1 leaves both buttons unchanged but is still stored.
        IdChar = _id;
    }
}
