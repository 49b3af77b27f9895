/*
 * Menu button handler whose behavior depends on the name of the GameObject it sits on: the same
 * script goes on each button, and each public method branches on that name. Start fetches
 * GameManag from the Toolbox and SceneManagerBis by scene search, marks scene 1 and frees the
 * cursor. MenuPlay records the scene number and game state before loading the tutorial or the
 * network lobby. The other methods swap which panels are active.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    private SceneManagerBis sceneManagerBis; 
    private GameManag game;

    public GameObject Options;
    public GameObject MainMenu;
    public GameObject Languages;
    public GameObject Controls;
    public GameObject Volume;
    public GameObject Controller;
    public GameObject Keyboard;

    public GameObject LoadingScreenTuto;

    void Start()
    {
        game = Singleton<Toolbox>.Instance.Get<GameManag>();
        // Found by scene search rather than through Toolbox.Get. If none exists yet, the
        // SetCurrentScene call below throws.
        sceneManagerBis = FindObjectOfType<SceneManagerBis>();
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        sceneManagerBis.SetCurrentScene(1);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void MenuPlay()
    {
        // Names are compared exactly, so renaming a button in the scene stops its branch from ever
        // running.
        if (this.gameObject.name == "Tutorial")
        {
            sceneManagerBis.SetCurrentScene(2);
            game.gameState = GameManag.GameState.Tutorials; 
            StartCoroutine(LoadingTuto());
        }
        else if (this.gameObject.name == "Multiplayer")
        {
            sceneManagerBis.SetCurrentScene(3);
            game.gameState = GameManag.GameState.InGame; 
            SceneManager.LoadScene("NetworkLobbyPhoton");
        }
    }

    public void MenuPrincipal()
    {
        if (this.gameObject.name == "Settings")
        {
            MainMenu.SetActive(false);
            Options.SetActive(true);
        }
        else if (this.gameObject.name == "Quit")
        {
            Application.Quit();
        }
    }

    public void MenuOptions()
    {
        if (this.gameObject.name == "BackToMenu")
        {
            MainMenu.SetActive(true);
            Options.SetActive(false);
        }
        else if (this.gameObject.name == "BackToLobby")
        {
            NetworkGameManager.sInstance.ReturnToLobby();
        }
        else if (this.gameObject.name == "Languages")
        {
            // Only Languages is null-checked, so it may be left unassigned. Controls and Volume
            // must be set.
            if (Languages != null)
            {
                Languages.SetActive(true);
            }
            Controls.SetActive(false);
            Volume.SetActive(false);
        }
        else if (this.gameObject.name == "Controls")
        {
            if (Languages != null)
            {
                Languages.SetActive(false);
            }
            Controls.SetActive(true);
            Volume.SetActive(false);
        }
        else if (this.gameObject.name == "Volume")
        {
            if (Languages != null)
            {
                Languages.SetActive(false);
            }
            Controls.SetActive(false);
            Volume.SetActive(true);
        }
        else if (this.gameObject.name == "Controller")
        {
            Controller.SetActive(true);
            Keyboard.SetActive(false);
        }
        else if (this.gameObject.name == "Keyboard")
        {
            Controller.SetActive(false);
            Keyboard.SetActive(true);
        }
    }

    IEnumerator LoadingTuto()
    {
        LoadingScreenTuto.SetActive(true);
        // Keeps the loading screen up for a fixed three seconds before the tutorial scene starts
        // loading. The loop then yields one frame at a time until the load completes.
        yield return new WaitForSeconds(3f);
        AsyncOperation async = SceneManager.LoadSceneAsync("TutoScene", LoadSceneMode.Single);
        while (!async.isDone)
        {
            yield return null;
        }
    }
}
