using UnityEngine;

public class MoveSprite : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Rises three units per frame until y reaches zero, so the final position may overshoot by
        // up to three units.
        if (gameObject.transform.position.y < 0)
        {
            gameObject.transform.Translate(new Vector3(0, 3, 0));
        }
    }
}
