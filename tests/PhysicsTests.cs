/*
 * Checks the physics and visual components one at a time, each on a few objects built by hand, by
 * stepping the engine and reading the forces, drag values, colours, line points and curves they
 * write. Bodies are kinematic, so the stub physics never moves them and each position a test sets
 * stays put between steps. Expected numbers are traced from the inputs: a full neuron reads 1, a
 * half one 0.5, and colours and scales are checked at such points.
 */
using UnityEngine;
using Xunit;

// Jobs 28 to 36: physics and visual components, each on the few objects it needs.
public class PhysicsTests
{
    public PhysicsTests() { Engine.Reset(); }

    // A new T on an object with a kinematic body and a constant force.
    static T OnBody<T>() where T : Component, new()
    {
        Rigidbody body = Scene.Add<Rigidbody>("body");
        body.isKinematic = true;
        body.gameObject.AddComponent<ConstantForce>();
        return body.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Length of the x and z parts only, so vertical force is left out of the sideways checks.
    /// </summary>
    static float Horizontal(Vector3 v) { return new Vector3(v.x, 0, v.z).magnitude; }

    [Fact]
    public void BoatPhysics()
    {
        PhysBoat boat = OnBody<PhysBoat>();
        Rigidbody body = boat.inputRigidBody = boat.GetComponent<Rigidbody>();
        ConstantForce force = boat.outputConstantForce = boat.GetComponent<ConstantForce>();
        body.mass = 2;
        // With mass 2 at height 0 the upward force is 9.81 × 0.5 × 2 × 2 = 19.62, drag 3.5 and
        // angular drag 2.5; the unchanged wind pushes sideways and a torque of 0.2 appears on x.
        Engine.Step();
        Assert.Equal(100, body.maxAngularVelocity);
        Assert.Equal(9.81f * 0.5f * 2 * 2, force.force.y, 3);
        Assert.Equal(3.5f, body.drag);
        Assert.Equal(2.5f, body.angularDrag);
        Assert.True(Horizontal(force.force) > 1);
        Assert.Equal(0.2f, force.torque.x, 3);
        // At height 5 the upward force falls to 0 and drag to 1.
        boat.transform.position = new Vector3(0, 5, 0);
        Engine.Step();
        Assert.Equal(0, force.force.y, 3);
        Assert.Equal(1, body.drag);
        // At -5 with no wind the upward force doubles to 39.24, drag is 6 and no sideways force is
        // left.
        boat.transform.position = new Vector3(0, -5, 0);
        boat.wind = 0;
        Engine.Step();
        Assert.Equal(9.81f * 2 * 2, force.force.y, 3);
        Assert.Equal(6, body.drag);
        Assert.Equal(0, Horizontal(force.force), 3);
    }

    [Fact]
    public void RigidBodyEx()
    {
        RigidBodyEx ex = OnBody<RigidBodyEx>();
        ex.rigidbody = ex.GetComponent<Rigidbody>();
        ex.constantforce = ex.GetComponent<ConstantForce>();
        ex.boat = 1;
        ex.drag1 = 1;
        ex.drag2 = 5;
        ex.angdrag2 = 2;
        // At y 0.5 the drag is 3, halfway from drag1 1 to drag2 5, and the angular drag 1 is half
        // of angdrag2 2; a boatsize of 2 still leaves y at 0.5.
        Engine.Step();
        Assert.Equal(0.5f, ex.y);
        Assert.Equal(9.81f, ex.constantforce.force.y, 3);
        Assert.Equal(3, ex.rigidbody.drag);
        Assert.Equal(1, ex.rigidbody.angularDrag);
        Assert.Equal(100, ex.rigidbody.maxAngularVelocity);
        Assert.Equal(new Vector3(1, 1, 1), ex.constantforce.torque);
        ex.boatsize = 2;
        Engine.Step();
        Assert.Equal(0.5f, ex.y);
    }

    [Fact]
    public void Stabilizer()
    {
        utilStabilizer stabilizer = OnBody<utilStabilizer>();
        stabilizer.rb = stabilizer.GetComponent<Rigidbody>();
        stabilizer.cf = stabilizer.GetComponent<ConstantForce>();
        // A speed of 5 along x and z gives a downward force of 12.5; adding 1 upward makes it 50.
        stabilizer.rb.velocity = new Vector3(3, 0, 4);
        Engine.Step();
        Assert.Equal(-12.5f, stabilizer.cf.force.y);
        stabilizer.rb.velocity = new Vector3(3, 1, 4);
        Engine.Step();
        Assert.Equal(-50, stabilizer.cf.force.y);
    }

    [Fact]
    public void CenterOfMass()
    {
        CenterOfMass com = OnBody<CenterOfMass>();
        com.body = com.GetComponent<Rigidbody>();
        com.centerOfMass = new Vector3(0, -1, 0.5f);
        // One step copies the value onto the body.
        Engine.Step();
        Assert.Equal(com.centerOfMass, com.body.centerOfMass);
    }

    [Fact]
    public void WireLine()
    {
        Neuron a = Scene.Add<Neuron>("a");
        Neuron b = Scene.Add<Neuron>("b");
        // The line runs from a to b, each end raised by the offset of 1.
        b.transform.position = new Vector3(0, 2, 4);
        gfxWireLine line = Scene.Add<gfxWireLine>("line");
        line.inputWire = RaceScene.Wire(a.gameObject, a, b, 0.5f, 0.5f);
        line.outputLine = line.gameObject.AddComponent<LineRenderer>();
        line.offset = new Vector3(0, 1, 0);
        // A full input colours the start white, and the wire's 0.75 output makes the end grey at
        // 0.75.
        a.synapse = 65534;
        Engine.Step();
        Assert.Equal(new Color(1, 1, 1, 1), line.outputLine.startColor);
        Assert.Equal(new Color(0.75f, 0.75f, 0.75f, 1), line.outputLine.endColor);
        Assert.Equal(new[] { new Vector3(0, 1, 0), new Vector3(0, 3, 4) }, line.outputLine.positions);
    }

    [Fact]
    public void NeuronColour()
    {
        GfxNeuronToColor gfx = Scene.Add<GfxNeuronToColor>("gfx");
        gfx.inputNeuron = Scene.Add<Neuron>("neuron");
        gfx.outputObject = Scene.Add<MeshRenderer>("lamp").gameObject;
        gfx.color0 = new Color(0, 0, 0, 1);
        gfx.color1 = new Color(1, 0.5f, 0, 1);
        // 65534 / 2 = 32767, half the range, so the colour lies halfway from color0 to color1.
        gfx.inputNeuron.synapse = 65534 / 2;
        Engine.Step();
        Assert.Equal(new Color(0.5f, 0.25f, 0, 1), gfx.outputObject.GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void Explosion()
    {
        gfxExplosion boom = Scene.Add<gfxExplosion>("boom");
        boom.gameObject.AddComponent<MeshRenderer>();
        boom.color1 = new Color(1, 1, 0, 1);
        boom.color2 = new Color(1, 0, 0, 0);
        // After 25 steps the scale is 10 × √0.5 ≈ 7.07 and the colour halfway from color1 to
        // color2; by step 51 the object is destroyed.
        Engine.Step(25);
        Assert.Equal(10 * Mathf.Sqrt(0.5f), boom.transform.localScale.x, 2);
        Color c = boom.GetComponent<Renderer>().material.color;
        Assert.Equal(new[] { 1, 0.5f, 0, 0.5f }, new[] { c.r, c.g, c.b, c.a }, (x, y) => System.Math.Abs(x - y) < 0.01f);
        Engine.Step(26);
        Assert.True(boom == null);
    }

    [Fact]
    public void StatGraph()
    {
        StatGraphFixed graph = Scene.Add<StatGraphFixed>("graph");
        graph.size = 3;
        Engine.Step();
        graph.add(1, 1);
        graph.add(2, 2);
        graph.add(3, 4);
        Engine.Step();
        // The curve through the three points reads 2.5 at 0.75.
        Assert.Equal(2.5f, graph.curve.Evaluate(0.75f), 3);
        for (int i = 0; i < 20; i++)
        {
            graph.add(9, 8);
        }
        // 23 samples in all still leave only three values, one of them 9.
        Assert.Equal(23, graph.samples);
        Assert.Equal(3, graph.values.Length);
        Assert.Contains(9f, graph.values);
    }

    [Fact]
    public void TerrainLayer()
    {
        GameWorldLuna luna = Scene.Add<GameWorldLuna>("luna");
        luna.terrain = BrainTests.MakeTerrain();
        // (100, 0, 0) lies in the cell at x 1, z 0; (300, 0, -50) lies outside the terrain and
        // still reads that cell.
        Transform probe = Scene.Obj("probe", null, 100, 0, 0).transform;
        Assert.Equal(0.25f, luna.getLayer(probe, 1));
        Assert.Equal(0.75f, luna.getLayer(probe, 0));
        probe.position = new Vector3(300, 0, -50);
        Assert.Equal(0.25f, luna.getLayer(probe, 1));
    }
}
