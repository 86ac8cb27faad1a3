/*
 * Drives a skiff rigidbody each physics step from seven boolean controls. Keys set the controls,
 * mouse aiming can add a turn, and cpu mode replaces all of them with neuron outputs. The controls
 * then set fire and boost flags on components under cannons, jets and alchemicals, and become
 * horizontal thrust, yaw, an optional heading snap and fin damping of sideways drift.
 */
using UnityEngine;

public class utilJoystickSkiff : MonoBehaviour 
{
	public AnimationCurve thrustCurve;
	public Rigidbody body;
	public Racer racer;
	public GameObject cannons;
	public GameObject jets;
	public GameObject alchemicals;
	
	bool u; // up
	bool d; // down
	bool l; // left
	bool r; // right
	bool h; // hydro
	bool c; // shoot
	bool a; // alchemy
	
	public bool cpu;
	public bool mouse;
	public Neuron brainNeuronMotorThrottle;
	public Neuron brainNeuronMotorReins;
	public Neuron brainNeuronMotorHydro;
	public Neuron brainNeuronMotorCannon;
	public Neuron brainNeuronMotorAlch;
	public Neuron[] brainSensorNeurons;
	public Sensor[] brainSensorInputs;
	
	public float accelForward = 100;
	public float accelBack = -50;
	public float rotSpeed = 360;
	public int snap = 16;
	public float fins = 1;
	public float maxSpeed = 100;
	public float viscosity1 = 1;
	public float viscosity2 = 1;
	


	void FixedUpdate ()
	{
		// Nothing below runs after an explosion, while kinematic or when not driving, so child
		// weapons and dynamos keep their last flags.
		if (racer.hasExploded) return;

		if (body.isKinematic) return;
		if (!racer.driving) return;

		u = Input.GetKey(KeyCode.E); // up
		d = Input.GetKey(KeyCode.D); // down
		l = Input.GetKey(KeyCode.S); // left
		r = Input.GetKey(KeyCode.F ); // right
		h = Input.GetKey(KeyCode.Space); // hydro
		c = Input.GetKey(KeyCode.R); // shoot
		a = Input.GetKey(KeyCode.W); // alchemy
		
		if (mouse)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Plane plane = new Plane(Vector3.up,body.transform.position);

			float dist;
			if (plane.Raycast(ray, out dist))
			{
				Vector3 point;
				point = ray.origin + ray.direction * dist;
				point.x -= body.transform.position.x;
				point.z -= body.transform.position.z;
				point.y = 0;
				
				// Cursor points within one unit of the body give no turn; mouse steering can only
				// set l or r, never clear a held key.
				if (point.magnitude > 1) // Threshold
		        {
					float targetAngle,heading,turnFraction;
					
					targetAngle =  Mathf.Atan2(point.z,point.x);
					heading =  Mathf.Atan2(body.transform.forward.z,body.transform.forward.x);
					
					// Difference in full turns, wrapped into -0.5..0.5; a target 90 degrees
					// counterclockwise of heading gives 0.25, which sets l.
					turnFraction = targetAngle - heading;
					turnFraction /= 2*Mathf.PI;
		            if (turnFraction < -0.5f) turnFraction += 1;
		            if (turnFraction > 0.5f) turnFraction -= 1;

					// Dead zone of one snap sector, e.g. snap 16 gives 1/16 turn (22.5 degrees);
					// snap of zero or less uses 1/64.
					float snapSlack = 1.0f / 64;
					if (snap > 0) snapSlack = 1.0f / snap;
					
					if (turnFraction > snapSlack) l = true;
					if (turnFraction < -snapSlack) r = true;
	            }
			}
		}
		
		if (cpu) 
		{
			// Cpu mode overwrites all controls; throttle and reins have dead bands between their
			// two thresholds where neither key is on.
			u = brainNeuronMotorThrottle.axon > (ushort)(65535.0f * 0.67f);
			d = brainNeuronMotorThrottle.axon < (ushort)(65535.0f * 0.33f);
			l = brainNeuronMotorReins.axon > (ushort)(65535.0f * 0.57f);
			r = brainNeuronMotorReins.axon < (ushort)(65535.0f * 0.43f);
			h = brainNeuronMotorHydro.axon > (ushort)(65535.0f * 0.5f);
			c = brainNeuronMotorCannon.axon > (ushort)(65535.0f * 0.5f);
			a = brainNeuronMotorAlch.axon > (ushort)(65535.0f * 0.5f);
			
			// Sensor outputs are copied by index, so brainSensorInputs must be at least as long as
			// brainSensorNeurons.
			for (int i = 0; i < brainSensorNeurons.Length; i++)
			{
				brainSensorNeurons[i].synapse = brainSensorInputs[i].output;
			}
		}
		
		foreach (gameWeaponCannon gun in cannons.GetComponentsInChildren<gameWeaponCannon>())
		{
			gun.shouldFire = c;
		}
		
		foreach (gameDynamo dyn in jets.GetComponentsInChildren<gameDynamo>())
		{
			dyn.shouldBoost = h;
		}
		
		foreach (gameWeaponCannon gun in alchemicals.GetComponentsInChildren<gameWeaponCannon>())
		{
			gun.shouldFire = a;
		}
		
		float force = 0;
		float turn = 0;
		
		if (u) force = accelForward;
		// Back overrides forward when both are set; left and right cancel.
		if (d) force = accelBack;
		if (l) turn--;
		if (r) turn++;
		
		// Yaw in degrees for this step, e.g. rotSpeed 360 with a 0.02 s step gives 7.2.
		turn *= Time.fixedDeltaTime;
		turn *= rotSpeed;
	
		float thrustHack = 1;
		if (thrustCurve != null)
		{
			// Forward speed as a fraction of maxSpeed, clamped to 0..1, picks the thrust curve
			// value.
			float dot = Vector3.Dot(body.velocity,body.transform.forward);
			float mag = dot / maxSpeed;
			mag = Mathf.Clamp01(mag);
			thrustHack *= thrustCurve.Evaluate(mag);
		}
		// Tilt factor: 1 upright, 0.5 on its side, 0 upside down.
		thrustHack *= Mathf.Clamp(Vector3.Dot(body.transform.up,Vector3.up)/2 + 0.5f,0,1);
		
		force *= thrustHack;
		
		if (body != null)
		{
			Vector3 thrust = body.transform.forward * force;
			thrust.y = 0;
		  	body.AddForce(thrust,ForceMode.Acceleration);
			body.transform.Rotate(0,turn,0);
	
	        // With no turn input, yaw eases toward the nearest snap heading; these sit half a
	        // sector off the x axis because 0.5 is added before rounding.
	        if (!l && !r && snap != 0)
	        {
	            int steps = snap;
	
	            Vector2 head;
	            head = new Vector2(body.transform.forward.x,body.transform.forward.z);
	
	            float angle = Mathf.Atan2(head.y,head.x);
	            float dir = angle / (2 * Mathf.PI) * steps + 0.5f;
	            float dirRounded = Mathf.Round(dir);
	            float dirError = (dir - dirRounded) / steps;
	            float snapTurn = -360.0f * dirError;
	            // Capped at 45 degrees per second, e.g. 0.9 per 0.02 s step.
	            float maxSnapTurn = 45.0f * Time.fixedDeltaTime;
	            
	            snapTurn = Mathf.Clamp(snapTurn,-maxSnapTurn,maxSnapTurn);
	            body.transform.Rotate(0,snapTurn,0);
	        }
	        
	        if (fins != 0)
	        {
	            Vector3 vel;
	            Vector3 forward;
	            Vector3 newVel;
	            Vector3 delta;
	
	            vel = body.velocity;
	            // Removes velocity along the body's local right axis by at most fins units per
	            // second each second, so sideways drift decays gradually.
	            forward = body.rotation * Vector3.right;
	            newVel = Vector3.ProjectOnPlane(vel, forward);
	
	            delta = newVel - vel;
	            if (delta.magnitude > 0)
	            {
	                float fin = fins * Time.fixedDeltaTime;
	                if (delta.magnitude > fin)
	                {
	                    delta = delta * fin / delta.magnitude;
	                }
	            }
	
	            newVel = vel + delta;
	            body.velocity = newVel;
	        }
		}
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
