using UnityEngine;

public class CameraMove : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
    
    // Update is called once per frame
    private void Update()
    {
        
        //regarde droitegauche
        float rotX = Input.GetAxis("Mouse X") * 2.0f ;
        // Horizontal mouse turns the parent about world up, so the body turns with the view.
        transform.parent.GetComponent<Transform>().Rotate(Vector3.up, rotX);

        // déplace la caméra hautbas
        float rotY = -Input.GetAxis("Mouse Y") * 2.0f;
        // Vertical mouse pitches only this camera; negating the axis makes mouse-up look up.
        transform.Rotate(Vector3.right, rotY);

    }
}
