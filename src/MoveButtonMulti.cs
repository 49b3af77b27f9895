using UnityEngine;

public class MoveButtonMulti : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Slides right three units per frame once the button is enabled, until it passes 1/1.6 of
        // the screen width; the speed depends on frame rate.
        if (gameObject.GetComponent<UnityEngine.UI.Button>().enabled && gameObject.transform.position.x < Screen.width / 1.6f)
        {
            gameObject.transform.Translate(new Vector3(3f, 0, 0));
        }
    }
}
