using UnityEngine;

public class utilStabilizer : MonoBehaviour {
	
	public Rigidbody rb;
	public ConstantForce cf;

	void Start ()
	{
	}
	
	void FixedUpdate ()
	{
		float offset = 10;
		Vector3 offset2 = new Vector3(rb.velocity.x,0,rb.velocity.z);
		offset *= offset2.magnitude;
		if (rb.velocity.y > 0) {} else offset /= 4;
		
		if (cf != null)
		{
			cf.force = new Vector3(0,-offset,0);
		}
	}
}
