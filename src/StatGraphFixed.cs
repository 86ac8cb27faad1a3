/*
 * Keeps up to size timed samples and rebuilds an AnimationCurve every frame, with times divided by
 * the latest time. Start allocates the arrays, so it must run before add is called.
 */
using UnityEngine;

public class StatGraphFixed : MonoBehaviour {
	public AnimationCurve curve;
	public float[] values;
	public float[] times;
	public int samples;
	
	public int size=100;
	public float current=1;
	bool update = true;
	public void add(float v, float t)
	{
		current = t;
		if(samples < size)
		{
		    values[samples]=v;
		    times[samples]=t;
		    samples++;
		}
		else{
			//random replacement
			
			int r = Random.Range(0,samples);
			if(r <= (size-1) )
			{
		    values[r]=v;
		    times[r]=t;
			
			}
		    samples++;
		}
		
		
	}
	void Start () {
		values = new float[size];
		times = new float[size];
	}
	
	// Update is called once per frame
	void Update () {
		if(!update)
		return;
		
		
		curve = new AnimationCurve();
		for(int i=0;i<size && i<samples;i++)
		{
			curve.AddKey(new Keyframe(times[i]/current,values[i]));
			
		}
		
		
		
	}
}
