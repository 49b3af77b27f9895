/*
 * Picks the loading screen's background to match the map about to load, each time the panel is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine.UI;
using Photon.Realtime;

public class LoadingPanel : LobbyPanelSimple
{
    public List<Sprite> backGrounds = new List<Sprite>();
    LobbyMainPanelCustom mainPanel;
    Image image;

    void OnEnable() {

        if (mainPanel == null) {
            mainPanel = FindObjectOfType<LobbyMainPanelCustom>();
            image = GetComponent<Image>();
        }

        int sceneIndex = -1;
        for (int i = 0; i < mainPanel.MapList.Length; i++) {
            if (mainPanel.onlineScene.Equals(mainPanel.MapList[i])) {
                sceneIndex = i;
            }
        }

        if(sceneIndex != -1) {
            // The modulo wraps the map index onto the sprite list, so with 3 sprites the map at
            // index 4 gets sprite 1; a scene not found in MapList leaves the sprite unchanged.
            image.sprite = backGrounds[sceneIndex % backGrounds.Count];
        }
    }

   

}
