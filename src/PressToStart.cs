/*
 * Title-screen prompt that pulses its child Text's alpha. It loads the Menu scene on any key or
 * button, playing a click sound first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PressToStart : MonoBehaviour
{
    private bool colorAlpha;

    private SoundButton soundButton;

    void Start()
    {
        this.colorAlpha = true;
        this.soundButton = FindObjectOfType<SoundButton>();
    }

    void Update()
    {

        Color colorText = gameObject.GetComponentInChildren<Text>().color;
        Text gameObjectText = gameObject.GetComponentInChildren<Text>();

        if (colorAlpha == true)
        {
            // Fades out by 0.02 per frame and back in by 0.01, so one pulse spans about 50 frames
            // down and 100 up. The flag flips at the 0 and 1 bounds below.
            gameObjectText.color -= new Color(0, 0, 0, 0.02f);
        }
        else
        {
            gameObjectText.color += new Color(0, 0, 0, 0.01f);
        }

        if (gameObjectText.color.a <= 0)
        {
            colorAlpha = false;
        }
        else if (gameObjectText.color.a >= 1)
        {
            colorAlpha = true;
        }

        // Dès qu'on appui sur une touche du clavier ou du controller on rentre dans le monde des menus
        if (Input.anyKey)
        {
            this.soundButton.StartClick();
            SceneManager.LoadScene("Menu");
        }
    }
}
