/*
 * Login panel that, instead of hiding outright, stays active while either it or the selection
 * panel is the named panel. Its name field, login button and back button are interactive only
 * while it is the named panel itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPanel : LobbyPanel
{
    public InputField inputFieldPlayerName;
    public Button loginButton;
    public LobbyPanel selectionPanel;
    public Button backMainMenu;

    public override void SetVisible(bool _value)
    {
        base.SetVisible(_value);
        loginButton.interactable = isVisible;
        inputFieldPlayerName.interactable = isVisible;
        backMainMenu.interactable = isVisible;
    }

    public override void SetVisible(string namePanel)
    {
        base.SetVisible(namePanel);
        // Applies the flag just computed to the three controls.
        SetVisible(isVisible);
        if (namePanel == selectionPanel.name || gameObject.name == namePanel)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
