using UnityEngine;

/// <summary>
/// Motor.
/// 
/// This will be a generic motor connected to Neurons
/// via an interface.
/// 
/// The implementations should have 
/// a min and a max.
/// 
/// </summary>
public class Motor : MonoBehaviour {

	public ushort inputValue = 65534/2;
}
