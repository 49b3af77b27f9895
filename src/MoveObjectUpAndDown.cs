using UnityEngine;
 
// Moves up and down objects like ufo
// attach gameobject

[ExecuteInEditMode]
public class MoveObjectUpAndDown : MonoBehaviour
{
    /// <summary>
    /// The curve sets the absolute world Y; time wraps on the curve's duration, the time of its last
    /// key, e.g. 5.5 s on a 2 s curve samples 1.5.
    /// </summary>
    public AnimationCurve myCurve;
    
    // Update is called once per frame
    void Update ()
    {
        transform.position = new Vector3(transform.position.x, myCurve.Evaluate(Time.time % myCurve[myCurve.length - 1].time), transform.position.z);
    }
}
