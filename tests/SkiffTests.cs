/*
 * Drives a skiff through the engine's fixed steps and checks the results. The constructor resets
 * the engine and builds a fresh skiff at z 50 with PhysBoat off and a non-kinematic body. Each
 * test then sets keys, mouse or fields, steps the engine and reads velocity, heading, supplies or
 * live bullets. Heading and Bullets are the shared readers the checks rely on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 11 to 15: a skiff of the race scene on the water, its joystick on, without wind or drag.
public class SkiffTests
{
    readonly utilJoystickSkiff skiff;
    readonly Rigidbody body;

    public SkiffTests()
    {
        Engine.Reset();
        // Engine.Reset runs first, so every test starts from a scene with no objects left over
        // from earlier tests.
        GameObject root = RaceScene.Skiff("skiff", RaceScene.Planet("track", 200).GetComponentInChildren<Track>());
        root.transform.position = new Vector3(0, 0, 50);
        root.GetComponent<PhysBoat>().enabled = false;
        skiff = root.GetComponent<utilJoystickSkiff>();
        skiff.enabled = true;
        body = skiff.body;
        // With the body non-kinematic, set velocities carry into the next step.
        body.isKinematic = false;
    }

    /// <summary>
    /// This is yaw in degrees from the world z axis, positive toward +x: facing +z gives 0, and
    /// facing -x gives -90.
    /// </summary>
    internal static float Heading(Transform t) { return Mathf.Atan2(t.forward.x, t.forward.z) * 180 / Mathf.PI; }

    static GameObject[] Bullets()
    {
        // Only active bullets with no parent are counted, so the tests treat these as shots in
        // flight.
        return Engine.objects.Where(o => o.name == "bullet" && o.activeSelf && o.transform.parent == null).ToArray();
    }

    [Fact]
    public void SkiffKeys()
    {
        Input.SetKey(KeyCode.E, true);
        Engine.Step();
        // From rest, one step with E held adds 2 to forward speed.
        Assert.Equal(2, body.velocity.z, 3);
        body.velocity = new Vector3(0, 0, skiff.maxSpeed);
        Engine.Step();
        // At maxSpeed the same key adds only 0.4 in a step.
        Assert.Equal(skiff.maxSpeed + 0.4f, body.velocity.z, 3);
        Input.SetKey(KeyCode.E, false);
        Input.SetKey(KeyCode.D, true);
        body.velocity = new Vector3();
        Engine.Step();
        Assert.Equal(-1, body.velocity.z, 3);
        Input.SetKey(KeyCode.D, false);

        float heading = Heading(body.transform);
        Input.SetKey(KeyCode.S, true);
        Engine.Step();
        // Each step with S held turns the skiff 7.2 degrees toward -x.
        Assert.Equal(heading - 7.2f, Heading(body.transform), 2);
        Input.SetKey(KeyCode.S, false);
        Input.SetKey(KeyCode.F, true);
        Engine.Step(2);
        // Two steps with F held undo the S turn and add 7.2 degrees the other way, so F turns at
        // the same rate.
        Assert.Equal(heading + 7.2f, Heading(body.transform), 2);
        Input.SetKey(KeyCode.F, false);
        Engine.Step(20);
        // After 20 steps with no keys held, the heading is expected back within one degree of
        // straight ahead.
        Assert.InRange(Heading(body.transform), -1, 1);

        body.velocity = new Vector3(5, 0, 5);
        Engine.Step();
        // The sideways speed drops by fins times the step length, while forward speed stays at
        // about 5.
        Assert.Equal(5 - skiff.fins * Time.fixedDeltaTime, body.velocity.x, 2);
        Assert.InRange(body.velocity.z, 4.99f, 5.01f);

        Input.SetKey(KeyCode.R, true);
        Input.SetKey(KeyCode.W, true);
        Input.SetKey(KeyCode.Space, true);
        Engine.Step();
        // One step with R, W and Space all held leaves supplies at {1, 2, 2}.
        Assert.Equal(new[] { 1, 2, 2 }, skiff.racer.supplies);
    }

    [Fact]
    public void SkiffIgnoresKeysWhenNotDriving()
    {
        Input.SetKey(KeyCode.E, true);
        Input.SetKey(KeyCode.S, true);
        skiff.racer.driving = false;
        Engine.Step();
        skiff.racer.driving = true;
        body.isKinematic = true;
        Engine.Step();
        body.isKinematic = false;
        skiff.racer.hasExploded = true;
        Engine.Step();
        // Each step has one blocking state: not driving, a kinematic body, or an exploded racer.
        // Together they must leave no speed and no turn.
        Assert.Equal(0, body.velocity.z);
        Assert.Equal(0, Heading(body.transform));
    }

    [Fact]
    public void SkiffExplodesBelowTheWater()
    {
        body.isKinematic = true;
        // Placed 11 units below the water plane, the skiff must report an explosion within two
        // steps.
        body.transform.position = new Vector3(0, -11, 50);
        Engine.Step(2);
        Assert.True(skiff.racer.hasExploded);
    }

    [Fact]
    public void SkiffMouseSteering()
    {
        Camera cam = Scene.Add<Camera>("camera");
        // An overhead camera looking straight down maps mouse x onto world x.
        cam.transform.position = new Vector3(0, 50, 50);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        skiff.mouse = true;
        Input.mousePosition = new Vector3(100, 300, 0);
        Engine.Step();
        Assert.True(Heading(body.transform) < -7);
        Input.mousePosition = new Vector3(700, 300, 0);
        Engine.Step(3);
        Assert.True(Heading(body.transform) > 7);
    }

    [Fact]
    public void SkiffCpuBrain()
    {
        skiff.cpu = true;
        // Starting at a heading of -90, the cpu steering must bring the skiff within 15 degrees of
        // straight ahead in 30 steps, while also gaining speed.
        body.transform.rotation = Quaternion.Euler(0, -90, 0);
        Engine.Step(30);
        Assert.InRange(Heading(body.transform), -15, 15);
        Assert.True(body.velocity.z > 5);
        // Mouse x of 100 steers toward -x, and 700 toward +x.
        Assert.InRange(skiff.brainSensorNeurons[1].axon, 60000, 65534);
    }

    [Fact]
    public void DynamoBoost()
    {
        Input.SetKey(KeyCode.Space, true);
        Engine.Step();
        Assert.Equal(10, body.velocity.z, 1);
        Assert.Equal(1, skiff.racer.supplies[0]);
        Engine.Step(30);
        // Holding Space spends the remaining boost supply, taking speed from 10 to 20, and the
        // speed then holds at 20.
        Assert.Equal(20, body.velocity.z, 1);
        Assert.Equal(0, skiff.racer.supplies[0]);
        Engine.Step(30);
        Assert.Equal(20, body.velocity.z, 1);
    }

    [Fact]
    public void Cannon()
    {
        Input.SetKey(KeyCode.R, true);
        body.velocity = new Vector3(0, 0, 20);
        Engine.Step();
        Assert.Equal(2, skiff.racer.supplies[1]);
        GameObject bullet = Assert.Single(Bullets());
        Assert.InRange(bullet.GetComponent<Rigidbody>().velocity.z, 105, 135);
        // Recoil takes speed off the skiff: from 20 to about 19.
        Assert.InRange(body.velocity.z, 18.5f, 19.5f);
        Engine.Step(10);
        Assert.Single(Bullets());
        Engine.Step(5);
        // A second shot needs more than 10 steps but at most 15, and each shot uses one supply.
        Assert.Equal(2, Bullets().Length);
        Assert.Equal(1, skiff.racer.supplies[1]);
    }

    [Fact]
    public void CannonHoldsFireWithoutSupplyOrWhenRacerIsDone()
    {
        Input.SetKey(KeyCode.R, true);
        skiff.racer.supplies[1] = 0;
        Engine.Step();
        skiff.racer.supplies[1] = 1;
        skiff.racer.finished = true;
        Engine.Step();
        skiff.racer.finished = false;
        skiff.racer.hasExploded = true;
        gameWeaponCannon gun = skiff.cannons.GetComponentInChildren<gameWeaponCannon>();
        // Setting shouldFire directly checks the exploded state at the gun itself, not only in the
        // key handling.
        gun.shouldFire = true;
        Engine.Step();
        Assert.Empty(Bullets());
        Assert.Equal(1, skiff.racer.supplies[1]);
    }

    [Fact]
    public void CannonSpreadGoesBothWays()
    {
        gameWeaponCannon gun = skiff.cannons.GetComponentInChildren<gameWeaponCannon>();
        gun.body = null;
        // With no inherited body velocity and a zero fire time, all 40 steps fire. The spread must
        // then reach both sides of each axis.
        gun.fireTime = 0;
        gun.bullets[0].GetComponent<Rigidbody>().isKinematic = true;
        skiff.racer.supplies[1] = 40;
        Input.SetKey(KeyCode.R, true);
        Engine.Step(40);
        Vector3[] v = Bullets().Select(b => b.GetComponent<Rigidbody>().velocity).ToArray();
        Assert.Equal(40, v.Length);
        Assert.True(v.Any(u => u.x > 0) && v.Any(u => u.x < 0));
        Assert.True(v.Any(u => u.y > 0) && v.Any(u => u.y < 0));
        Assert.True(v.Any(u => u.z > 100) && v.Any(u => u.z < 100));
    }
}
