/*
 * Acts as an anti-roll bar for one pair of wheels. Each physics step it measures how far each
 * wheel's suspension is extended, as a fraction of its travel. It then pushes the two wheel
 * positions in opposite directions, in proportion to the difference.
 */
using UnityEngine;
 
 public class AnriRoll : MonoBehaviour {
 
   public WheelCollider WheelL;
   public WheelCollider WheelR;
   
    float AntiRoll = 5000.0f;

 
     
     void FixedUpdate () {        
         WheelHit hit = new WheelHit();
         // The default of 1.0 counts as fully extended. A wheel without a ground hit keeps it and
         // gets no force.
         float travelL = 1.0f;
         float travelR = 1.0f;
 
         // Extension is the distance from the wheel pivot down to the contact point, minus the
         // radius, divided by suspensionDistance.
         bool groundedL = WheelL.GetGroundHit(out hit);
         if (groundedL)
             travelL = (-WheelL.transform.InverseTransformPoint(hit.point).y - WheelL.radius) / WheelL.suspensionDistance;
                 
         bool groundedR = WheelR.GetGroundHit(out hit);
         if (groundedR)
             travelR = (-WheelR.transform.InverseTransformPoint(hit.point).y - WheelR.radius) / WheelR.suspensionDistance;
         
         // Example: travelL 0.3 and travelR 0.7 give -2000, so the left wheel is pushed up by 2000
         // along its up axis and the right wheel down by 2000.
         float antiRollForce = (travelL - travelR) * AntiRoll;
                 
         if (groundedL)
             rigidbody.AddForceAtPosition(WheelL.transform.up * -antiRollForce,
                 WheelL.transform.position); 
         if (groundedR)
             rigidbody.AddForceAtPosition(WheelR.transform.up * antiRollForce,
                 WheelR.transform.position); 
     }
 }
