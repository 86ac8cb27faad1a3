/*
 * Draws a line between the two neurons a wire joins, shading each end grey by that end's probe
 * value.
 */
using UnityEngine;

public class gfxWireLine : MonoBehaviour {
    public Wire inputWire; 
    public LineRenderer outputLine;
    public Vector3 offset;
    public Vector3 start;
    public Vector3 end;

	void Start () {
	}
	
	void Update () {
        var n1 = inputWire.neuronInput;
        var n2 = inputWire.neuronOutput;
        start = n1.gameObject.transform.position;
        end = n2.gameObject.transform.position;
        var sn = inputWire.probeInputFloat;
        var en = inputWire.probeOutputFloat;
        // Each probe value is used directly as a grey level at full opacity; offset shifts both
        // ends alike.
        outputLine.SetColors(new Color(sn,sn,sn,1), new Color(en,en,en,1));
        outputLine.SetPosition(0, start + offset); 
        outputLine.SetPosition(1, end + offset); 
	}
}
