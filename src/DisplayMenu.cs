/*
 * Sets the custom cursor and, on first entry, plays the intro video before showing the menu
 * canvas. The firstTimeVideo flag lives on the persistent SceneManagerBis, so later visits skip
 * straight to the canvas.
 */
using UnityEngine;
using UnityEngine.Video;

public class DisplayMenu : MonoBehaviour
{
    public GameObject canvas;
    public VideoPlayer video;
    public Texture2D cursorTexture;

    private SceneManagerBis sceneManagerBis;

    void Start()
    {
        Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
        sceneManagerBis = Singleton<Toolbox>.Instance.Get<SceneManagerBis>();
        if (sceneManagerBis.firstTimeVideo)
        {
            video.Play();
            video.loopPointReached += CheckOver;
        }
        else
        {
            canvas.SetActive(true);
        }
    }

    private void CheckOver(VideoPlayer vp)
    {
        sceneManagerBis.firstTimeVideo = false;
        canvas.SetActive(true);
    }
}
