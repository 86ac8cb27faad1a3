/*
 * Pushes the body down with 10 times its horizontal speed, quartered when not rising; speed 5
 * while falling gives 12.5.
 */
using UnityEngine;

public class utilStabilizer : MonoBehaviour {
	
	public Rigidbody rb;
	public ConstantForce cf;

	void Start ()
	{
	}
	
	void FixedUpdate ()
	{
		float downforce = 10;
		Vector3 flatVelocity = new Vector3(rb.velocity.x,0,rb.velocity.z);
		downforce *= flatVelocity.magnitude;
		if (rb.velocity.y <= 0) downforce /= 4;
		
		if (cf != null)
		{
			cf.force = new Vector3(0,-downforce,0);
		}
	}
}
