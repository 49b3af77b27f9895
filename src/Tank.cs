using UnityEngine;

public class Tank : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        float speed = 10;
        float rotX = Input.GetAxis("Horizontal");
        gameObject.transform.Rotate(Vector3.up, rotX);


        float moveAv = Input.GetAxis("Vertical");
        // In local space, full Vertical input moves 10 units per second forward.
        gameObject.transform.Translate(Vector3.forward * moveAv * Time.deltaTime * speed);

    }
}
