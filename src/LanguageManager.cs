/*
 * Loads the texts JSON from Resources in Awake. It exposes the parsed tree and the active language
 * key, which switches between french and english.
 */
using UnityEngine;
using SimpleJSON;

public class LanguageManager : MonoBehaviour
{
    public string gameLanguage = "french";

    public TextAsset jsonString;
    public JSONNode datas;

    private void Awake()
    {
        jsonString = Resources.Load("Files/texts") as TextAsset;
        datas = JSON.Parse(jsonString.text);
    }

    public void SwitchToFrench()
    {
        gameLanguage = "french";
    }

    public void SwitchToEnglish()
    {
        gameLanguage = "english";
    }
}
