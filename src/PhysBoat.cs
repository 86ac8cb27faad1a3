/*
 * Applies buoyancy, water-dependent drag and a wandering wind to a rigidbody through a
 * ConstantForce, recomputed every physics step.
 */
using UnityEngine;

/// <summary>
/// Phys boat.
/// 
/// Physics behaviors which simulate
/// the players and ai being driven
/// about the world on the ground and
/// in the air.
/// 
/// </summary>
public class PhysBoat : MonoBehaviour
{

    public Rigidbody inputRigidBody;

    public ConstantForce outputConstantForce;

    public float maxAngVel = 100;

    public bool boatEnable = true;
    public float boatBuoyancy = 2;
    public float boatRadius = 1.0f;
    public float boatDragAir = 1;
    public float boatDragAngAir = 1;
    public float boatDragWater = 6;
    public float boatDragAngWater = 4;
    public float probeBoatY;

    public bool windEnable = true;
    public float wind = 1;
    public float windAng = 0.05f;
    public float windChaos = 2;

    public void Start()
    {
        inputRigidBody.maxAngularVelocity = maxAngVel;
    }

    void FixedUpdate()
    {

        float force_up = 0;
        float force_wind_x = 0;
        float force_wind_z = 0;

        if (boatEnable && boatBuoyancy != 0)
        {
            // water buoyancy
            float physBoatY = 0;
            // Gives the submersion fraction across a band of ±boatRadius around y = 0. With radius
            // 1, y = 0 gives 0.5 and y = 0.5 gives 0.25; above the band the fraction is 0 and
            // below it is 1.
            if (transform.position.y > boatRadius)
            {
                physBoatY = 0;
            }
            else
            if (transform.position.y < (-boatRadius))
            {
                physBoatY = 1.0f;
            }
            else
            {
                physBoatY = (boatRadius - transform.position.y) / (2.0f * boatRadius);
            }
            probeBoatY = physBoatY;

            // The upward force is submersion times buoyancy times the body's weight at 9.81, so
            // with buoyancy 2 the lift equals that weight at submersion 0.5.
            force_up = 9.81f * physBoatY * boatBuoyancy * inputRigidBody.mass;

            inputRigidBody.drag = boatDragAir + (boatDragWater - boatDragAir) * physBoatY;
            inputRigidBody.angularDrag = boatDragAngAir + (boatDragAngWater - boatDragAngAir) * physBoatY;
        }

        if (windEnable && wind != 0)
        {
            // wind horizontal forces
            float t = Time.realtimeSinceStartup;
            t *= windChaos;
            // Adding the body's x + z offsets the phase, so bodies at different places get
            // different wind.
            t += transform.position.x + transform.position.z; // make it different per ball
            t *= Mathf.PI * 2;

            // Each p is a sum of two cosines with different periods, ranging -2..2, which gives
            // gusts that vary without an obvious repeat.
            float p0 = Mathf.Cos(t / 7);
            p0 += Mathf.Cos(t / 27);

            float p1 = Mathf.Cos(t / 11);
            p1 += Mathf.Cos(t / 4);

            float p2 = Mathf.Cos(t / 21);
            p2 += Mathf.Cos(t / 31);

            outputConstantForce.torque = new Vector3(
                windAng * inputRigidBody.mass * p0,
                windAng * inputRigidBody.mass * p1,
                windAng * inputRigidBody.mass * p2
            );

            force_wind_x = wind * (p0 + p1 / 2) * inputRigidBody.mass;
            force_wind_z = wind * (p2 + p1 / 2) * inputRigidBody.mass;
        }

        // rotate (always just to simplify)
        float tt = Time.realtimeSinceStartup;
        // The total force is turned about the world y axis by tt degrees, slowly swinging the wind
        // direction; the vertical buoyancy part is unchanged by this turn.
        tt *= 6.28f / 23 * windChaos;
        outputConstantForce.force = Quaternion.Euler(0, tt, 0) * new Vector3(force_wind_x, force_up, force_wind_z);

    }
}
