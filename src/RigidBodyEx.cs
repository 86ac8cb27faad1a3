/*
 * Adds buoyancy, depth-blended drag and an oscillating wind torque to a rigidbody through its
 * ConstantForce each physics step. Here y means submersion: 0 above boatsize and 1 below
 * -boatsize.
 */
using UnityEngine;

public class RigidBodyEx : MonoBehaviour {

public Rigidbody rigidbody;
public ConstantForce constantforce;


public float y;
public float boat;
public float drag1;
public float angdrag1;
public float drag2;
public float angdrag2;

public float max = 100;
public float boatsize = 1;

public float wind = 1;

void Start () {

rigidbody.maxAngularVelocity = max;

}

void FixedUpdate () {
  
  rigidbody.maxAngularVelocity = max;
  
  if(boat!=0)
  {

    if(transform.position.y > boatsize)
    {
      y = 0.0f;
    }
    
    else if(transform.position.y < -boatsize)
    {
      y = 1.0f;
    }
    
    else 
    {
      // Submersion is linear in between; with boatsize 1, height 0 gives y 0.5.
      y = (boatsize-transform.position.y)/(2.0f*boatsize);
    }
    
    // Upward force is 2 · 9.81 · y · boat · mass, so y 0.5 with boat 1 balances standard gravity.
    constantforce.force = new Vector3(0,9.81f*2*y*boat*rigidbody.mass,0);
    rigidbody.drag = drag1 + (drag2-drag1)*y;
    rigidbody.angularDrag = angdrag1 + (angdrag2-angdrag1)*y;
  }
  
  if(wind != 0)
  {
  // Each torque axis cycles over real time with a period of roughly 7, 11 or 21 seconds.
  float windx = Mathf.Cos(Time.realtimeSinceStartup*6.28f/7.0f);
  float windy = Mathf.Cos(Time.realtimeSinceStartup*6.28f/11.0f);
  float windz = Mathf.Cos(Time.realtimeSinceStartup*6.28f/21.0f);
  
  constantforce.torque = new Vector3(wind*windx,wind*windy,wind*windz);
  
  
  }
  

  

}

}
