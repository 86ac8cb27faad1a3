/*
 * The timer advances at speed per second; once it passes 1, the first vehicle under the rally
 * point found below depth returns to spawnPoint, stopped, and the timer resets.
 */
using UnityEngine;

public class utilTeleporter : MonoBehaviour 
{

	public OrbitalCommand oc;
	
	public float speed;
	public float depth = -3;
	
	public Vector3 spawnPoint;
	
	public float timer;
	
	void FixedUpdate () 
	{
		if (speed > 0)
		{
			timer += Time.fixedDeltaTime * speed;
		}
		
		if (timer > 1)
		{
			Vehicle[] vehicles = oc.rallyPoint.GetComponentsInChildren<Vehicle>();
			
			foreach(Vehicle v in vehicles)
			{
				if (v.body.position.y < depth && timer > 1)
				{
					v.body.transform.position = spawnPoint;
					v.body.velocity = new Vector3(0,0,0);
					v.body.angularVelocity = new Vector3(0,0,0);
					timer = 0;	
				}
			}
		}
	}
}
