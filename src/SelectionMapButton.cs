using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map button of the create-room and inside-room panels: shows the chosen map's name.
/// </summary>
public class SelectionMapButton : MonoBehaviour
{
    public Text mapNameText;

    public void UpdateMapButtonVisuel(string scene)
    {
        mapNameText.text = scene;
    }
}
