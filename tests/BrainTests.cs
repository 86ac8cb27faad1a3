/*
 * Checks the brain and lab parts of the example through one shared engine: each test builds
 * objects with Scene.Add or a LabScene, sets inputs by hand, runs Engine.Step a counted number of
 * times and compares outputs with exact numbers. Neuron values run from 0 to 65534, and a synapse
 * rests at 32767 after a step, so most expected values are a fraction of 65534 rounded down, such
 * as 0.75 giving 49150. Because the engine state is static, each test starts from a reset and
 * parallel test runs are switched off for the assembly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Jobs 19 to 27: neurons, wires, sensors, motors, blueprints and the lab scene of the example.
public class BrainTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test and no scene
    /// objects carry over.
    /// </summary>
    public BrainTests() { Engine.Reset(); }

    // 100 by 100 metres, 2 by 2 cells of 2 layers: the cell at x 1, z 0 holds 0.75 and 0.25.
    public static Terrain MakeTerrain()
    {
        Terrain terrain = Scene.Add<Terrain>("terrain");
        terrain.terrainData = new TerrainData { size = new Vector3(100, 10, 100), alphamapWidth = 2, alphamapHeight = 2 };
        // The cell at x 1, z 0 is the second entry of the first row; PhysicsTests.TerrainLayer
        // reuses this terrain.
        terrain.terrainData.SetAlphamaps(0, 0, new float[,,] { { { 1, 0 }, { 0.75f, 0.25f } }, { { 1, 0 }, { 1, 0 } } });
        return terrain;
    }

    [Fact]
    public void Neuron()
    {
        Neuron n = Scene.Add<Neuron>("neuron");
        // 70000 lies above the range: the axon and soma are held at 65534, and the synapse is back
        // at 32767 after the step.
        n.synapse = 70000;
        Engine.Step();
        Assert.Equal(65534, n.axon);
        Assert.Equal(65534, n.soma);
        Assert.Equal(32767, n.synapse);
        // A negative input gives an axon of 0, the bottom of the range.
        n.synapse = -5;
        Engine.Step();
        Assert.Equal(0, n.axon);
        n.synapse = 1000;
        Engine.Step();
        Assert.Equal(1000, n.axon);
    }

    [Fact]
    public void WireLinear()
    {
        Neuron input = Scene.Add<Neuron>("in");
        Neuron output = Scene.Add<Neuron>("out");
        // Midpoint and slope both start at 0.5, which the randomize check below compares against.
        WireLinear wire = RaceScene.Wire(input.gameObject, input, output, 0.5f, 0.5f);
        input.synapse = 65534;
        Engine.Step();
        // A full axon of 65534 reads as 1.0; the wire gives 0.75, and 0.75 × 65534 = 49150.5 is
        // rounded down to 49150.
        Assert.Equal(65534, wire.probeInputAxon);
        Assert.Equal(1, wire.probeInputFloat);
        Assert.Equal(0.75f, wire.probeOutputFloat);
        Assert.Equal(49150, wire.probeOutputSoma);
        // The output neuron needs one more step to show what the wire wrote into its soma.
        Engine.Step();
        Assert.Equal(49150, output.axon);
        // randomize must keep both values between 0.25 and 0.75 and move at least one away from
        // 0.5.
        wire.randomize();
        Assert.InRange(wire.midpoint, 0.25f, 0.75f);
        Assert.InRange(wire.slope, 0.25f, 0.75f);
        Assert.NotEqual(new[] { 0.5f, 0.5f }, new[] { wire.midpoint, wire.slope });
    }

    [Fact]
    public void Sensors()
    {
        Sensor plain = Scene.Add<Sensor>("sensor");
        SensorSpeed speed = Scene.Add<SensorSpeed>("speed");
        speed.body = speed.gameObject.AddComponent<Rigidbody>();
        // Kinematic, so the stub physics leaves the velocity of 2.5 as set; it reads as 16383, a
        // quarter of 65534 rounded down.
        speed.body.isKinematic = true;
        speed.body.velocity = new Vector3(0, 0, 2.5f);
        Racer racer = Scene.Add<Racer>("racer");
        // With the racer disabled, the sensors read the dx and dz set by hand: dx 0.5 gives 49150,
        // and dz -3 is held at 0.
        racer.enabled = false;
        racer.dx = 0.5f;
        racer.dz = -3;
        sensorRacerDX dx = Scene.Add<sensorRacerDX>("dx");
        sensorRacerDX dz = Scene.Add<sensorRacerDX>("dz");
        dx.racer = dz.racer = racer;
        dz.dz = true;
        SensorAlphamap map = Scene.Add<SensorAlphamap>("alphamap");
        map.inputTerrain = MakeTerrain();
        map.inputTerrainTextureIndex = 1;
        // x 100 on the 100 metre terrain falls in the cell at x 1, z 0, whose layer 1 weight of
        // 0.25 reads as 16383.
        map.transform.position = new Vector3(100, 0, 0);
        Engine.Step();
        Assert.Equal(32767, plain.output);
        Assert.Equal(16383, speed.output);
        Assert.Equal(49150, dx.output);
        Assert.Equal(0, dz.output);
        Assert.Equal(16383, map.output);
    }

    [Fact]
    public void Motors()
    {
        // The lab's first base object is the rover; it is activated and made kinematic so the stub
        // physics leaves it in place.
        GameObject rover = new LabScene().oc.baseObjects[0];
        rover.SetActive(true);
        rover.GetComponent<Rigidbody>().isKinematic = true;
        Avatar avatar = rover.GetComponent<Avatar>();
        var propeller = (MotorPropeller)avatar.motors[0];
        propeller.minStrength = 2;
        avatar.motorNeurons[0].synapse = 65534;
        // Two steps carry the full motor neuron through to the propeller, giving a forward force
        // of 10, while the sensor neuron still reads 0.
        Engine.Step(2);
        Assert.Equal(10, propeller.outputConstantForce.relativeForce.z);
        Assert.Equal(0, avatar.sensorNeurons[0].axon);
        // With the synapse back at 32767 after the first step, two more steps bring the force down
        // to 2, the minStrength set above.
        Engine.Step(2);
        Assert.Equal(2, propeller.outputConstantForce.relativeForce.z);
    }

    static utilJoystickMotor Joystick()
    {
        // Kinematic so that the stub physics never moves the body; the heading checks below see
        // only the joystick's own turning.
        Rigidbody body = Scene.Add<Rigidbody>("motor");
        body.isKinematic = true;
        utilJoystickMotor joy = body.gameObject.AddComponent<utilJoystickMotor>();
        joy.body = body;
        joy.jetLeft = Scene.Add<ConstantForce>("jet left", body.gameObject);
        joy.jetRight = Scene.Add<ConstantForce>("jet right", body.gameObject);
        // The cannon is a disabled child, found later with GetComponentInChildren to read
        // shouldFire.
        Scene.Add<gameWeaponCannon>("gun", body.gameObject).enabled = false;
        GameObject brain = Scene.Obj("brain", body.gameObject);
        joy.brainSensor1 = brain.AddComponent<Sensor>();
        joy.brainSensor2 = brain.AddComponent<Sensor>();
        joy.brainNeuronSensor1 = brain.AddComponent<Neuron>();
        joy.brainNeuronSensor2 = brain.AddComponent<Neuron>();
        joy.brainNeuronMotorThrottle = brain.AddComponent<Neuron>();
        joy.brainNeuronMotorReins = brain.AddComponent<Neuron>();
        joy.brainNeuronMotorCannons = brain.AddComponent<Neuron>();
        return joy;
    }

    [Fact]
    public void MotorJoystick()
    {
        utilJoystickMotor joy = Joystick();
        // Up, right and fire held: the left jet gets 10 and the right 7.5, the heading turns to
        // 7.2 and the cannon is asked to fire.
        Input.SetKey(KeyCode.UpArrow, true);
        Input.SetKey(KeyCode.RightArrow, true);
        Input.SetKey(KeyCode.Space, true);
        Engine.Step();
        Assert.Equal(10, joy.jetLeft.relativeForce.y);
        Assert.Equal(7.5f, joy.jetRight.relativeForce.y);
        Assert.Equal(7.2f, SkiffTests.Heading(joy.body.transform), 2);
        Assert.True(joy.GetComponentInChildren<gameWeaponCannon>().shouldFire);
        // Space stays held; ten steps after the arrow keys are released the heading is back within
        // 1 of zero and the left jet is 0.
        Input.SetKey(KeyCode.UpArrow, false);
        Input.SetKey(KeyCode.RightArrow, false);
        Engine.Step(10);
        Assert.InRange(SkiffTests.Heading(joy.body.transform), -1, 1);
        Assert.Equal(0, joy.jetLeft.relativeForce.y);
    }

    [Fact]
    public void MotorJoystickFollowsTheBrain()
    {
        utilJoystickMotor joy = Joystick();
        // With ai on, the motor neurons steer; the values set here reach their axons in the first
        // step, whose heading becomes the baseline.
        joy.ai = true;
        joy.brainNeuronMotorThrottle.synapse = 50000;
        joy.brainNeuronMotorReins.synapse = 40000;
        joy.brainNeuronMotorCannons.synapse = 40000;
        Engine.Step();
        float heading = SkiffTests.Heading(joy.body.transform);
        joy.brainSensor1.output = 1234;
        Engine.Step();
        // The second step mirrors the keyboard turn, jets swapped to 7.5 and 10 and the heading
        // 7.2 lower; the sensor output 1234 reaches its neuron's axon in the same step.
        Assert.Equal(7.5f, joy.jetLeft.relativeForce.y);
        Assert.Equal(10, joy.jetRight.relativeForce.y);
        Assert.Equal(heading - 7.2f, SkiffTests.Heading(joy.body.transform), 1);
        Assert.True(joy.GetComponentInChildren<gameWeaponCannon>().shouldFire);
        Assert.Equal(1234, joy.brainNeuronSensor1.axon);
    }

    [Fact]
    public void Blueprint()
    {
        Blueprint blue = Scene.Add<Blueprint>("blueprint");
        WireLinear a = Scene.Add<WireLinear>("a");
        WireLinear b = Scene.Add<WireLinear>("b");
        b.midpoint = 2;
        b.slope = -1;
        blue.wires = new[] { a, b };
        // write turns the two wires into four specs, two per wire, and packs each spec's v and y
        // into values, so Skip(6) leaves the last spec's pair.
        blue.write();
        Assert.Equal(4, blue.specs.Length);
        Assert.Equal(16, blue.specs[0].v);
        Assert.Equal(new int[] { blue.specs[3].v, blue.specs[3].y }, blue.values.Skip(6));
        // build reads the specs back into the wires and must undo these two changes to one decimal
        // place.
        a.midpoint = 0;
        b.slope = 0;
        blue.build();
        Assert.Equal(0.5f, a.midpoint, 1);
        Assert.Equal(-1f, b.slope, 1);
        Spec[] before = blue.specs;
        // v2s rebuilds the specs from values alone and must give the same specs.
        blue.specs = null;
        blue.v2s();
        Assert.Equal(before, blue.specs);
        // Ten mutations must change the specs and keep values in step with them.
        for (int i = 0; i < 10; i++)
        {
            blue.mutate();
        }
        Assert.NotEqual(before, blue.specs);
        Assert.Equal(blue.specs[0].v, blue.values[0]);
        blue.randomize();
        Assert.Equal(4, blue.specs.Length);
        Assert.Equal(8, blue.values.Length);
    }

    [Fact]
    public void Leaderboard()
    {
        var lab = new LabScene();
        Leaderboard lb = lab.oc.lb;
        // With the orbital command disabled, one step leaves every leader equal to the initial
        // blueprint.
        lab.oc.enabled = false;
        Engine.Step();
        Blueprint initial = lb.initial;
        Assert.All(lb.leaders, l => Assert.Equal(initial.specs, l.specs));
        Assert.All(lb.leaders, l => Assert.Equal(initial.values, l.values));
        Blueprint blue = Scene.Add<Blueprint>("blue");
        blue.wires = initial.wires;
        blue.randomize();
        lb.addScore(5, blue, "best");
        int k = System.Array.IndexOf(lb.names, "best");
        Assert.Equal(5, lb.scores[k]);
        Assert.Equal(blue.specs, lb.leaders[k].specs);
        // Thirty lower scores must neither push the best entry out nor change its specs.
        for (int i = 0; i < 30; i++)
        {
            lb.addScore(1, initial, "worse");
        }
        Assert.Equal(blue.specs, lb.leaders[k].specs);
        Assert.Contains(lb.getBest(), lb.leaders);
        Blueprint child = Scene.Add<Blueprint>("child");
        // get copies one leader into child: its specs match a leader, and its four values are two
        // for each of the lab wire's two specs.
        lb.get(child);
        Assert.Contains(lb.leaders, l => l.specs.SequenceEqual(child.specs));
        Assert.Equal(4, child.values.Length);
    }

    [Fact]
    public void OrbitalCommand()
    {
        var lab = new LabScene();
        // The first step spawns one clone under the rally point; its blueprint's wire is the
        // clone's own WireLinear, set to four times each spec's fv.
        Engine.Step();
        Vehicle clone = Assert.Single(lab.oc.rallyPoint.GetComponentsInChildren<Vehicle>());
        Assert.Equal("1 Vehicles", lab.oc.outputTextStatus.text);
        Assert.Equal("clone", clone.name);
        Blueprint blue = clone.GetComponent<Blueprint>();
        Assert.Same(clone.GetComponentInChildren<WireLinear>(), blue.wires[0]);
        Assert.Equal(4 * blue.specs[0].fv, blue.wires[0].midpoint);
        Assert.Equal(4 * blue.specs[1].fv, blue.wires[0].slope);
        // A clone follows every 126 steps, so step 127 brings the second; the third, built without
        // a status text, is the child at index 2.
        Engine.Step(126);
        Assert.Equal("2 Vehicles", lab.oc.outputTextStatus.text);
        Assert.Equal(2, lab.oc.rallyPoint.GetComponentsInChildren<Vehicle>().Length);
        // Without a status text the clone is still built from a leader.
        lab.oc.outputTextStatus = null;
        Engine.Step(126);
        blue = lab.oc.rallyPoint.GetComponentsInChildren<Blueprint>()[2];
        Assert.Equal(4 * blue.specs[0].fv, blue.wires[0].midpoint);
    }

    [Fact]
    public void OrbitalCommandStopsAtMaxAndClearsDisabledVehicles()
    {
        var lab = new LabScene();
        lab.oc.spawnSizeMax = 2;
        // Steps 1, 127 and 253 would each spawn a clone; with spawnSizeMax 2 only two exist.
        Engine.Step(127 + 126);
        Vehicle[] vehicles = lab.oc.rallyPoint.GetComponentsInChildren<Vehicle>();
        Assert.Equal(2, vehicles.Length);
        // The disabled vehicle is destroyed and replaced within 126 steps; the == null check holds
        // because a destroyed Unity object compares equal to null.
        vehicles[0].enabled = false;
        Engine.Step(126);
        Assert.True(vehicles[0] == null);
        Assert.Equal(2, lab.oc.rallyPoint.GetComponentsInChildren<Vehicle>().Length);
    }

    [Fact]
    public void Teleporter()
    {
        var lab = new LabScene();
        Engine.Step(127);
        Vehicle[] vehicles = lab.oc.rallyPoint.GetComponentsInChildren<Vehicle>();
        foreach (Vehicle v in vehicles)
        {
            v.body.position = new Vector3(3, -5, 0);
            v.body.velocity = new Vector3(1, -1, 0);
        }
        // A timer of 1.01 makes the next step act: exactly one vehicle comes back near spawnPoint,
        // nearly at rest, and the timer restarts near 0.
        lab.teleporter.timer = 1.01f;
        Engine.Step();
        Vehicle back = Assert.Single(vehicles, v => v.body.position.y > 0);
        Assert.True((back.body.position - lab.teleporter.spawnPoint).magnitude < 0.1f);
        Assert.True(back.body.velocity.magnitude < 0.5f);
        Assert.True(lab.teleporter.timer < 0.1f);
    }
}
