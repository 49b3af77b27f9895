/*
 * Keeps a static reference to the in-game UI. At Start it shows either the player UI or the
 * spectator UI, depending on whether the local client is a spectator. sInstance is cleared when
 * the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameUIManager : MonoBehaviour
{

    public static InGameUIManager sInstance;
    public List<GameObject> playerUI;
    public List<GameObject> spectatorUI;

    public IndicatorPlayer footballIndicator;

    void Awake() 
    {
        sInstance = this;
    }
    void Start()
    {
        foreach (var go in playerUI)
        {
            go.SetActive(NetworkGameManager.sInstance.localGameSpectator == null);
        }
        foreach (var go in spectatorUI)
        {
            go.SetActive(NetworkGameManager.sInstance.localGameSpectator != null);
        }
    }

    public bool visible = true;

    void OnDestroy()
    {
        sInstance = null;
    }
}
