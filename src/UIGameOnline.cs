/*
 * Switches the in-game UI panels to match the game state reported by NetworkGameManager, and
 * handles the keys that hide the UI or open the options overlay. Awake shows the waiting panel,
 * Start subscribes to state changes, and Update toggles visibility with M, or with the Y button
 * for a spectator, and opens or closes the options with Escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIGameOnline : MonoBehaviour
{
    public GameObject WaitingPanel;
    public GameObject SelectionPanel;
    public GameObject InGamePanel;
    public GameObject EndGamePanel;
	public GameObject Blur;
    public GameObject OptionsPortatives;
    public bool OptionsAreShown;

    /// <summary>
    /// Toggled by M or Y; DisplayUI reads it to choose between restoring the current state's panel
    /// and hiding them all.
    /// </summary>
    private bool isVisible = true;

    private void Awake()
    {
        SetActivePanel(WaitingPanel.name);
    }

    void Start()
    {
        NetworkGameManager.sInstance.OnGameStateChanged.AddListener(OnGameStateChanged);
    }

    private void OnGameStateChanged(HyperBawlGame.GameState newGameState)
    {
        switch (newGameState) {
            case HyperBawlGame.GameState.Connection:
                SetActivePanel(WaitingPanel.name);
                break;
            case HyperBawlGame.GameState.Selection:
                SetActivePanel(SelectionPanel.name);
                break;
            case HyperBawlGame.GameState.CountDown:
                SetActivePanel(InGamePanel.name);
                // Leaving selection for the countdown also turns off the blur.
                Blur.SetActive(false);
                break;
            case HyperBawlGame.GameState.Playing:
                SetActivePanel(InGamePanel.name);
                break;
            case HyperBawlGame.GameState.EndMatch:
                SetActivePanel(EndGamePanel.name);
                break;
        }
    }

    void Update()
    {
        if(InputManager.YButton() && NetworkGameManager.sInstance.localGameSpectator != null) {
            isVisible = !isVisible;
            DisplayUI(); 
        }

        if (Input.GetKeyDown(KeyCode.M)) {
            isVisible = !isVisible;
            DisplayUI();

        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            if (!OptionsAreShown)
            {
                OptionsAreShown = true;
                OptionsPortatives.SetActive(OptionsAreShown);
                // Frees and shows the cursor while the options are open, and locks and hides it
                // again on close.
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            else
            {
                OptionsAreShown = false;
                OptionsPortatives.SetActive(OptionsAreShown);
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }
    }

    /// <summary>
    /// Each of the four panels is on exactly when its GameObject name equals the argument, so a
    /// name matching none of them turns all four off.
    /// </summary>
    public void SetActivePanel(string activePanel)
    {
        WaitingPanel.SetActive(activePanel.Equals(WaitingPanel.name));
        SelectionPanel.SetActive(activePanel.Equals(SelectionPanel.name));
        InGamePanel.SetActive(activePanel.Equals(InGamePanel.name));
        EndGamePanel.SetActive(activePanel.Equals(EndGamePanel.name));
    }

    void DisplayUI() {
        if (isVisible) {
            // Becoming visible replays the current state through OnGameStateChanged to bring back
            // the right panel.
            OnGameStateChanged(NetworkGameManager.sInstance.gameState);
        }
        else {
            SetActivePanel("Null");
        }

        if (InGameUIManager.sInstance != null) {
            // InGameUIManager's own elements follow the same flag when it exists.
            InGameUIManager.sInstance.visible = isVisible;
        }
      
    }
}
