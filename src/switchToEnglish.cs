using UnityEngine;

/// <summary>
/// Button hook that forwards a click to the shared LanguageManager.
/// </summary>
public class switchToEnglish : MonoBehaviour
{
    LanguageManager languageManager;
    // Start is called before the first frame update
    void Start()
    {
        languageManager = Singleton<Toolbox>.Instance.Get<LanguageManager>();
    }

    /// <summary>
    /// Start must run before a click, or languageManager is still null.
    /// </summary>
    public void SwitchToEnglish()
    {
        languageManager.SwitchToEnglish();
    }
}
