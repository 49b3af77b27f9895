/*
 * Lets the local player move the camera across all GamePlayers' sportsmen with the right arrow
 * key, starting from their own sportsman.
 */
using UnityEngine;

public class SpectatorViewManager : MonoBehaviour
{
    SportsMan currentView = null;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (NetworkGameManager.sInstance.localGamePlayer == null)
            return;

        // The first frame with a local player just adopts its own sportsman, so cycling starts on
        // a later frame.
        if (currentView == null)
        {
            currentView = NetworkGameManager.sInstance.localGamePlayer.sportsMan;
            return;
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            Debug.Log("Don't pick");
            // The index wraps modulo the player count, so with three players, index 2 moves to 0.
            // The old free-look camera is switched off before the next one is switched on.
            int currentViewIndex = NetworkGameManager.sInstance.playerList.IndexOf(currentView.gamePlayer);
            currentViewIndex = (currentViewIndex + 1) % NetworkGameManager.sInstance.playerList.Count;
            currentView.vcamFreeLook.SetActive(false);
            currentView = NetworkGameManager.sInstance.playerList[currentViewIndex].sportsMan;
            currentView.vcamFreeLook.SetActive(true);
        }
    }
}
