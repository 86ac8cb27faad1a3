/*
 * Outputs the body's speed divided by scale, clamped to 0..1 and mapped onto 0..0xFFFE.
 */
using UnityEngine;

public class SensorSpeed: Sensor
{
  public Rigidbody body;
  public float scale = 10;

  void FixedUpdate()
  {
    Vector3 v = body.velocity;
    float f = v.magnitude;
    float l = f/scale;
    l = Mathf.Clamp01(l);
    output = (ushort)(l*0xFFFE);
  }
}
