using UnityEngine;

public class Sensor : MonoBehaviour {

	public ushort output;

	// Use this for initialization
	void Start () {
		output = 65535/2;
	}
}
