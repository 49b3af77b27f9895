using UnityEngine;

public class ResetCanvas : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Places the object at world (3, 0, 0) with no rotation on start.
        gameObject.transform.SetPositionAndRotation(new Vector3(3, 0, 0), Quaternion.identity);
    }
    
    // Update is called once per frame
    void Update()
    {
    
    }
}
