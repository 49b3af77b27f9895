using UnityEngine;

public class MoveSpriteCacher : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Rises until y reaches 1/13 of the screen height, with up to three units of overshoot.
        if (gameObject.transform.position.y < Screen.height / 13f)
        {
            gameObject.transform.Translate(new Vector3(0, 3, 0));
        }
    }
}
