using UnityEngine;
using UnityEngine.UI;

public class ClickToPlay : MonoBehaviour
{
    [SerializeField]
    GameObject Tutorial;

    [SerializeField]
    GameObject Multiplayer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The first click disables this button and enables the two mode buttons, which start their
    /// slide-in animations.
    /// </summary>
    public void clickOnButon()
    {
        gameObject.GetComponent<Button>().enabled = false;
        Tutorial.GetComponent<Button>().enabled = true;
        Multiplayer.GetComponent<Button>().enabled = true;
    }
}
