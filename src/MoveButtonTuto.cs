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
        // Moves while x is still above 1/2.7 of the screen width, yet the translation is positive,
        // so the stop depends on how the object's axes are oriented.
        if (gameObject.GetComponent<UnityEngine.UI.Button>().enabled && gameObject.transform.position.x > Screen.width / 2.7f) 
        {
            gameObject.transform.Translate(new Vector3 (3f, 0, 0));
        }
    }
}
