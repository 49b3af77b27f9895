/*
 * Panel that also activates or deactivates its GameObject to match the flag, so it really appears
 * and disappears.
 */
using UnityEngine;

public class LobbyPanelSimple : LobbyPanel
{
    public override void SetVisible(bool _value)
    {
        base.SetVisible(_value);
        gameObject.SetActive(_value);
    }

    public override void SetVisible(string _namePanel)
    {
        base.SetVisible(_namePanel);
        gameObject.SetActive(isVisible);
    }

}
