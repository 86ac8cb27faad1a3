using UnityEngine;

/// <summary>
/// Neuron multipolar.
/// 
/// </summary>
public class NeuronMultipolar : Neuron {

	void FixedUpdate () {
	
	}
}
