/*
 * Shows or hides the assigned skill-info object, for UI events to call.
 */
using UnityEngine;

public class Skill_Menu : MonoBehaviour
{
    public GameObject skillsToShow;
    

    public void HideSkillInfo() {

        skillsToShow.SetActive(false);
    }

    public void ShowSkillInfo() {

        skillsToShow.SetActive(true);
    }
}
