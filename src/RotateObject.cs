/*
 * Adds xRotation, yRotation and zRotation degrees to the local Euler angles every 0.0167 s (about
 * 60 times a second) while enabled, in edit mode too. clickOn and clickOff start and stop the same
 * repeat.
 */
using UnityEngine;
 
// this method rotates objects.
// attach gameobject

[ExecuteInEditMode]
public class RotateObject : MonoBehaviour {
 
	public float xRotation;
	public float yRotation;
	public float zRotation;

	void OnEnable () {
		InvokeRepeating("rotate", 0, 0.0167f);
	}

	void OnDisable () {
		CancelInvoke ();
	}
	
	public void clickOn(){
		InvokeRepeating("rotate", 0, 0.0167f);
	
	}

	public void clickOff(){
		CancelInvoke ();
	
	}
	
	void rotate () {
		transform.localEulerAngles += new Vector3(xRotation, yRotation, zRotation);
		   
		
	}
}
