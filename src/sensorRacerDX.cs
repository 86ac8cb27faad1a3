/*
 * Reports the racer's dx, or dz when set, mapped from -1..1 onto 0..65534; zero gives 32767.
 */
using UnityEngine;

public class sensorRacerDX : Sensor
{
    public Racer racer;
    public bool dz = false;
    
    void FixedUpdate()
    {
        float output = (dz ? racer.dz : racer.dx)/2 + .5f;
        output = Mathf.Clamp01(output);
        this.output = (ushort)(output * 65534);
    }
}
