/*
 * Stores whether a lobby panel should be shown; the string overload compares the panel's
 * GameObject name.
 */
using UnityEngine;

public class LobbyPanel : MonoBehaviour
{
    public bool isVisible;
    public virtual void SetVisible(bool _value)
    {
        isVisible = _value;
    }

    public virtual void SetVisible(string namePanel)
    {
        isVisible = (gameObject.name == namePanel);
    }
}
