/*
 * Localises a UI Text. It scans LanguageManager's datas["texts"] entries, and for each entry whose
 * "language" equals gameLanguage it writes that entry's textName field, so the last match wins.
 * Start caches the references and fills the text once; Update refills it every frame while the
 * active scene is named Menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class TextToPut : MonoBehaviour
{
    public string textName;
    LanguageManager languageManager;
    Text currentText;
    void Start()
    {
        languageManager = Singleton<Toolbox>.Instance.Get<LanguageManager>();
        currentText = gameObject.GetComponent<Text>();
        UpdateText();
    }

    public void UpdateText()
    {
        foreach (KeyValuePair<string,JSONNode> _text in Singleton<Toolbox>.Instance.Get<LanguageManager>().datas["texts"])
        {
                
            JSONNode text = _text;
                
            if (languageManager.gameLanguage == text["language"])
            {
                currentText.text = text[textName];
            }
                
        }
    }

    public void Update()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name== "Menu")
        {
            UpdateText();
        }
    }
}
