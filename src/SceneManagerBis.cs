/*
 * Keeps a current-scene number that menu code sets, and the firstTimeVideo flag that DisplayMenu
 * reads. It subscribes to sceneLoaded in Awake and unsubscribes in OnDestroy, so the handler never
 * outlives the object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Net.Mime;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// Contient les infos sur la scene courante d'un joueur
/// 
/// </summary>
public class SceneManagerBis : MonoBehaviour
{
    public bool firstTimeVideo = true;

    [SerializeField] 
    private int currentScene;


    void Awake()
    {
        SceneManager.sceneLoaded += OnSceneSwitch;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneSwitch;
    }

    void Start()
    {
        currentScene = 0;
    }

    public void SetCurrentScene(int _number)
    {
        currentScene = _number;
    }

    public int GetCurrentScene()
    {
        return currentScene;
    }

    void Update()
    {

    }

    private void OnSceneSwitch(Scene _scene, LoadSceneMode _mode)
    {
        
    }
}
