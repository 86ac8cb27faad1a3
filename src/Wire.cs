using UnityEngine;

/// <summary>
/// Wire.
/// 
/// One possible implementation of
/// a wire (I call them wires, as in AI-wires)
/// that can connect motors to sensors
/// 
/// </summary>
public class Wire : MonoBehaviour {

    public Neuron neuronInput;
    public Neuron neuronOutput;
    public float probeInputFloat;
    public float probeOutputFloat;
}
