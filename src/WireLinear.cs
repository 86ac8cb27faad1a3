/*
 * Maps its input neuron's axon through a clamped line around 0.5. The result is added to the
 * output neuron's synapse as an offset from the neutral 32767, so several wires into one neuron
 * add their effects.
 */
using UnityEngine;

public class WireLinear : Wire {
    public float slope = 1;
    public float midpoint = 0.5f;
    public float noise = 0;

    public ushort probeInputAxon; // synapse
    public ushort probeOutputSoma; // soma, axon

    void FixedUpdate()
    {
        float f = 0;
        {//input
            probeInputAxon = neuronInput.axon;
            f = neuronInput.axon / 65534f;
            f = Mathf.Clamp01(f);
            probeInputFloat = f;
        }

        // calculation
        f = midpoint + (f - .5f) * slope + Random.Range(-noise, noise);

        f = Mathf.Clamp01(f);

        probeOutputFloat = f;
        // With midpoint 0.5, slope 1 and input 0.75, the output 0.75 becomes 49150 and raises the
        // synapse by 16383.
        probeOutputSoma = (ushort)(f * 65534f);

        //output
        // synapse is the real "dendrite"
        neuronOutput.synapse -= 65534 / 2;
        neuronOutput.synapse += probeOutputSoma;


    }

    public void randomize()
    {
        midpoint += Random.Range(-1f, 1f) / 4;
        slope += Random.Range(-1f, 1f) / 4;
    }
}
