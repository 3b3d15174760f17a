using UnityEngine;
using System;

/// <summary>
/// Follows a target from behind and above, easing position and rotation each frame; target must be
/// set or Update throws.
/// </summary>
[System.Serializable]
public class Camera : MonoBehaviour {
 public Transform target;       //What's the camera looking at?
 public float distance = 3;      //Distance from target
 public float height = 3;        //Y position above target
 public float damping = 5;       //How fast should camera move towards position?
 public bool smoothRotation = true;    //Do you want the camera to look at the target smoothly?
 public float rotationDamping = 10;    //How fast do you want the camera to rotate?

    public void Update()
    {
        // Set target position
        Vector3 pos = target.TransformPoint(0, height, -distance);

        //Smooth camera movement with Lerp
        transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * damping); 

        //Smooth rotation towards the target
        if (smoothRotation) {

        //How much should we rotate?
            Quaternion rotation = Quaternion.LookRotation(target.position - transform.position, target.up);

       //And finally set the rotation!
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationDamping);
     
        } else {
      
       //Much simpler solution if you don't want smooth rotation:
            transform.LookAt(target, target.up); }
    }
}
