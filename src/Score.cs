/*
 * Keeps the AI and player scores for the tutorial, shows them only during the "tutoFreeTry"
 * tutorial, and opens an end panel with a localized winner message when either score reaches 5.
 * Start loads the texts once from the language manager's JSON for the current game language.
 * Update re-checks the scores every frame. ReturnInGame and BackToMenu act as end-panel button
 * handlers, and once ReturnInGame runs the panel stays hidden for the rest of this object's life.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Score : MonoBehaviour
{
    private TutorialsManager tuto;
    [SerializeField] private GameObject score;
    [SerializeField] private GameObject panelEndGame;
    public int iaScore;
    public int playerScore;
    private bool haveButtonPressed = false;
    private string language;
    private string scoreIAString = "";
    private string scorePlayerString = "";
    private string iaWinsString = "";
    private string playerWinsString = "";
    public bool isEndOfMatch = false;

    void Start()
    {
        tuto = FindObjectOfType<TutorialsManager>();
        score.SetActive(false);
        playerScore = 0;
        iaScore = 0;
        language = Toolbox.Instance.Get<LanguageManager>().gameLanguage;
        InsertText();
    } 
    /// <summary>
    /// Scans every entry under "texts", so the last entry matching the language wins. With no
    /// match, all four strings stay empty.
    /// </summary>
    private void InsertText()
    {
        foreach (KeyValuePair < string, SimpleJSON.JSONNode > node in Toolbox.Instance.Get<LanguageManager>().datas["texts"])
        {
            SimpleJSON.JSONNode data = node;
            if (language == data["language"])
            {
                iaWinsString = data["IAWins"];
                playerWinsString = data["playerWins"];
                scoreIAString = data["IAString"];
                scorePlayerString = data["playerString"];
            }
        }
    }

    void Update()
    {
        // Once shown, the score panel is never hidden here. Child 0 shows the AI score and child 1
        // the player score.
        if (tuto.currentTutorial.m_name == "tutoFreeTry")
        {
            score.SetActive(true);
            score.transform.GetChild(0).GetComponent<Text>().text = scoreIAString + iaScore.ToString();
            score.transform.GetChild(1).GetComponent<Text>().text = scorePlayerString + playerScore.ToString();
        }

        // Uses exact equality, so a score that goes past 5 falls into the else branch and hides
        // the panel. The AI score is checked first if both are 5.
        if (iaScore == 5)
        {
            if (!haveButtonPressed)
            {
                isEndOfMatch = true;
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                panelEndGame.SetActive(true);
                panelEndGame.GetComponentInChildren<Text>().text = iaWinsString;
            }
        }

        else if (playerScore == 5)
        {
            if (!haveButtonPressed)
            {
                isEndOfMatch = true;
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                panelEndGame.SetActive(true);
                panelEndGame.GetComponentInChildren<Text>().text = playerWinsString;
            }
        }

        else
        {
            panelEndGame.SetActive(false);
            isEndOfMatch = false;
        }
    }
    public void ReturnInGame()
    {
        // Blocks both win branches from reopening the panel for as long as this object exists.
        haveButtonPressed = true;
        panelEndGame.SetActive(false);
        isEndOfMatch = false;
    }
    public void BackToMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
