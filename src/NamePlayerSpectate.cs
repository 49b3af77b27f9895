/*
 * Shows the name of the player a spectator is following and hides the label in free view. It
 * listens to the local spectator's view-change event, so a local spectator must exist at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class NamePlayerSpectate : MonoBehaviour
{
    Text textName;
    
    // Start is called before the first frame update
    void Start()
    {
        textName = GetComponent<Text>();
        textName.enabled = false;
        NetworkGameManager.sInstance.localGameSpectator.OnViewChanged.AddListener(OnViewChanged);
    }

    void OnViewChanged(bool _isFree)
    {
        textName.enabled = !_isFree;
        if(!_isFree && NetworkGameManager.sInstance.localGameSpectator.currentView != null)
        {
            textName.text = NetworkGameManager.sInstance.localGameSpectator.currentView.gamePlayer.playerName;
            Debug.Log(textName.text);
        }
    }
}
