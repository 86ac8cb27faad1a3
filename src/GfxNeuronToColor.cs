using UnityEngine;

/// <summary>
/// Gfx neuron to color.
/// 
/// Further aid in training a brain with visuals.
/// 
/// </summary>
public class GfxNeuronToColor : MonoBehaviour {

	public GameObject outputObject;
	public Color color0;
	public Color color1;
	public Neuron inputNeuron;

	// Update is called once per frame
	void Update () {
		
		float f = inputNeuron.axon/65534f;

		f = Mathf.Clamp01 (f);

		Color c = (1-f)*color0+f*color1;

		outputObject.GetComponent<Renderer> ().material.color = c;
	}
}
