/*
 * When an object tagged Player enters the trigger, switches the tutorial to tutoToSet. For
 * tutoEnemy it spawns the AI on the first entry only, and starts the hold-ball timer each time
 * until that tutorial is done. For tutoCheckBasics it stops the timer.
 */
using UnityEngine;

public class ZoneTutoObjectives : MonoBehaviour
{
    public TutorialsManager tutorialManager;
    public string tutoToSet;
    public bool isEnterTrigger;
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            tutorialManager.SetCurrentTuto(tutoToSet);
            if(tutoToSet == "tutoEnemy")
            {
                // The isEnterTrigger flag stays set, so entering again never spawns a second AI.
                if (isEnterTrigger == false)
                {
                    isEnterTrigger = true;
                    tutorialManager.LaunchIA();
                }
                if(tutorialManager.GetTutoState("tutoEnemy") == false)
                {
                    tutorialManager.LaunchTimer();
                }
            }
            else if (tutoToSet == "tutoCheckBasics")
            {
                tutorialManager.showBallTimer = false;
            }

        }
    }
}
