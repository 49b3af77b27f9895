using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the countdown as whole seconds without minutes, starting at 5 before the timer runs.
/// </summary>
public class CountDownPanel : MonoBehaviour {

    public CountdownTimer countdown;

    public Text textValue;



    // Start is called before the first frame update
    private void Start()
    {
        textValue.text = string.Format("{0:0}",5);
    }


    // Update is called once per frame
    private void Update()
    {
        float minutes = 0;
        float seconds = 0;

        if (countdown.IsRunning())
        {


            float currentCD = countdown.GetCurrentCountdown();
            minutes = Mathf.FloorToInt(currentCD / 60F);
            // Counts past 59 wrap, e.g. 65 shows as 5.
            seconds = Mathf.FloorToInt(currentCD - (minutes * 60));


         
            textValue.text = string.Format("{0:0}", seconds);

        }




        

    }
}
