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
        float f = (dz ? racer.dz : racer.dx)/2 + .5f;
        f = Mathf.Clamp01(f);
        output = (ushort)(f * 65534);
    }
}
