/*
 * Turns the neuron-driven inputValue into thrust along the body's local z. 0..65534 maps linearly
 * from minStrength to maxStrength, so the default 32767 gives 5 with the default 0..10 range.
 */
using UnityEngine;

/// <summary>
/// Motor propeller.
/// 
/// Apply a prop force.
/// 
/// </summary>
public class MotorPropeller : Motor {

	public float maxStrength = 10f;
	public float minStrength = 0f;
	public ConstantForce outputConstantForce;

	public float probeInputFloat = 0f;
	public float probeForceMagnitude = 0;

	void FixedUpdate()
	{
		float inputValueAsFloat = inputValue/65534f;
		float propForceMagnitude = minStrength + inputValueAsFloat*(maxStrength-minStrength);

		probeInputFloat = inputValueAsFloat;
		probeForceMagnitude = propForceMagnitude;

		outputConstantForce.relativeForce = new Vector3 (0f, 0f, propForceMagnitude);
	}

}
