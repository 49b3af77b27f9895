using UnityEngine;


public class MoveButtonTuto : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Slides left three units per frame once the button is enabled, until it reaches 1/2.7 of
        // the screen width.
        if (gameObject.GetComponent<UnityEngine.UI.Button>().enabled && gameObject.transform.position.x > Screen.width / 2.7f) 
        {
            gameObject.transform.Translate(new Vector3 (-3f, 0, 0));
        }
    }
}
