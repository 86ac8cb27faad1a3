using UnityEngine;

/// <summary>
/// Neuron
/// 
/// 
/// Implements Temporal Summation
/// 
/// </summary>
public class Neuron : MonoBehaviour {

	public long synapse;
	public ushort soma;
	public ushort axon;

	// Use this for initialization
	void Start () {
		axon = soma = 65534/2;
	}
	
	// Update is called once per frame
	void FixedUpdate () {

		if( synapse > 65534){
			synapse = 65534;
		}
		if( synapse< 0 ){
			synapse = 0;
		}

		soma = (ushort)synapse;

		synapse = 65534/2;//reset


		axon = soma;


	}
}
