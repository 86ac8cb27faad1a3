/*
 * Each physics step, turns arrow keys and space, or in ai mode a network's motor neurons, into up,
 * down, left, right and fire flags, and feeds sensor outputs to the network's input neurons. The
 * flags set two jet forces, turn the body, snap its heading when not turning, and request fire
 * from every child cannon.
 */
using UnityEngine;

public class utilJoystickMotor : MonoBehaviour
{
    public HingeJoint axle;
    public HingeJoint axle2;
    public HingeJoint bearing;
    public float forceBearing = 100;
    public float angvelBearing = 360;
    public float forceAxle = 100;
    public float angvelAxle = 360;
    public Vector3 rf;
    public Vector3 rf2;

    public float jetPower = 10;
    public ConstantForce jetLeft;
    public ConstantForce jetRight;

    public Rigidbody body;

    public bool ai = false;
    public Sensor brainSensor1;
    public Sensor brainSensor2;
    public Sensor brainSensor3;

    public Neuron brainNeuronSensor1;
    public Neuron brainNeuronSensor2;
    public Neuron brainNeuronSensor3;

    public Neuron brainNeuronMotorThrottle;
    public Neuron brainNeuronMotorReins;
    public Neuron brainNeuronMotorCannons;

    bool u,d,l,r,c;

    void Start()
    {
    }

    void FixedUpdate()
    {
        u = Input.GetKey(KeyCode.UpArrow);
        d = Input.GetKey(KeyCode.DownArrow);
        l = Input.GetKey(KeyCode.LeftArrow);
        r = Input.GetKey(KeyCode.RightArrow);
        c = Input.GetKey(KeyCode.Space);

        if (ai)
        {
            // Neuron values between the thresholds set neither flag, leaving a dead band around
            // the middle; in ai mode only the space key still counts, through the OR.
            u = brainNeuronMotorThrottle.axon > 43908;
            d = brainNeuronMotorThrottle.axon < 21626;
            l = brainNeuronMotorReins.axon > 37354;
            r = brainNeuronMotorReins.axon < 28180;
            c = c || brainNeuronMotorCannons.axon > 32767;

            brainNeuronSensor1.synapse = brainSensor1.output;
            brainNeuronSensor2.synapse = brainSensor2.output;

            if (brainNeuronSensor3 != null)
            {
                brainNeuronSensor3.synapse = brainSensor3.output;
            }
        }

        if (jetLeft != null && jetRight != null)
        {
            float uf = u ? 1 : 0;
            float df = d ? 1 : 0;
            float lf = l ? 1 : 0;
            float rf = r ? 1 : 0;

            // Example: right alone gives the left jet 0.25 and the right jet -0.25 times jetPower;
            // up with right gives 1.25, clamped to 1, and 0.75.
            float verticalLeft = uf + rf / 4 - lf / 4 - df / 1;
            float verticalRight = uf + lf / 4 - rf / 4 - df / 1;
            verticalLeft = Mathf.Clamp(verticalLeft, -1, 1) * jetPower;
            verticalRight = Mathf.Clamp(verticalRight, -1, 1) * jetPower;

            jetLeft.relativeForce = new Vector3(0, verticalLeft, 0);
            jetRight.relativeForce = new Vector3(0, verticalRight, 0);
        }

        // reins
        float fa = -360 * Time.fixedDeltaTime;
        // Turning is a fixed 360 degrees per second, set on the transform directly.
        if (l)
        {
            body.transform.Rotate(0, fa, 0);
        }
        if (r)
        {
            body.transform.Rotate(0, -fa, 0);
        }
        if (!r && !l)
        {
            int ct = 16;

            // sourcify
            Vector2 ff = new Vector2(body.transform.forward.x, body.transform.forward.z);

            // go to cardinality
            float ff2 = Mathf.Atan2(ff.y, ff.x);

            // convert to quantized cardinals
            float dir = ff2 / (2 * Mathf.PI) * ct + .5f;
            // Example with ct 16: a heading angle of 0.1 rad gives dir 0.755, rounded to 1, so
            // dirf is -0.0153 and fa is 5.5 degrees before clamping.
            float dirr = Mathf.Round(dir);
            float dirf = (dir - dirr) / ct;

            // convert to rotation direction
            fa = -360 * dirf;

            // clamp rotation to speed
            float fb = 45 * Time.fixedDeltaTime;
            // The snap turn is limited to 45 degrees per second.
            fa = Mathf.Clamp(fa, -fb, fb);

            body.transform.Rotate(0, fa, 0);
        }

        if (c)
        {
            // Cannons check their own supply and cooldown, so a request made every step fires only
            // when a cannon is ready.
            var cans = GetComponentsInChildren<gameWeaponCannon>();
            foreach (var cannon in cans)
            {
                cannon.shouldFire = true;
            }
        }
    }
}
