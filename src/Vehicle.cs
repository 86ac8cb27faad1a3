using UnityEngine;

/// <summary>
/// Vehicle
/// 
/// Holds the two rigid bodies 
/// that are exposed to the player
/// 
/// 
/// </summary>
public class Vehicle : MonoBehaviour {

	public Rigidbody body;
	public FixedJoint clamp;

}
