/*
 * Does the engine's part for the game's two scenes: builds their objects in code, joined as a scene
 * joins them, with fields set as the editor would set them. Example runs them; so do the tests.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers for building objects in code. Each GameObject they make joins Engine.objects as it is
/// constructed, so a scene built right after Engine.Reset is the only thing in the frame loop. Each
/// frame visits behaviours in the order their objects were made.
/// </summary>
public static class Scene
{
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // The parent is set before the position, and position is a world position, so x, y and z
        // are world coordinates. For example, a child given (0, 0, 0) under the skiff root at (0,
        // 0, -500) gets localPosition (0, 0, 500).
        go.transform.parent = parent == null ? null : parent.transform;
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        // Each component gets its own new GameObject, named name. Going through AddComponent
        // leaves the component's null public strings and arrays empty rather than null.
        return Obj(name, parent).AddComponent<T>();
    }
}

/// The race scene: a level with two planets, the menu, the HUD and two skiff archetypes.
public class RaceScene
{
    public Empresario emp;
    public GameMenu menu;
    public utilGameHUD hud;
    public gameView view;
    public GameTextState reserves;

    public RaceScene()
    {
        // The level object holding Empresario is made first, so each frame Empresario gets Start,
        // FixedUpdate and Update before every other behaviour in the scene.
        GameObject level = Scene.Obj("level");
        emp = level.AddComponent<Empresario>();
        emp.stateShouldLoad = false;
        emp.demo = true;
        emp.warmuptime = 3;
        // There are four prize values, matching the four racers set below (the main player and
        // three CPU entries) and the four starting locations that Planet makes.
        emp.prizeValues = new[] { 100, 50, 25, 10 };
        emp.planets = new[] { Planet("Luna Loop", 200), Planet("Mars Run", 150) };
        // Only Luna Loop stays active. GetComponentInChildren on the next lines skips inactive
        // objects, and Mars Run's objects get no messages and no physics steps until it is
        // activated.
        emp.planets[1].SetActive(false);
        emp.world = emp.planets[0];
        emp.currentTrack = emp.world.GetComponentInChildren<Track>();
        // startingLocations is the track's own array object, not a copy.
        emp.startingLocations = emp.currentTrack.startingLocations;
        emp.state = Scene.Add<gameSavedState>("saved state");
        // Both archetypes are built against the first track and wait at z = -500 with kinematic
        // bodies.
        emp.rootMainPlayer = Skiff("player", emp.currentTrack);
        emp.cpuRootPlayer = Skiff("cpu", emp.currentTrack);
        emp.mainPlayerData = Data("You", new Color(0, 0, 1));
        emp.cpuPlayerPool = new[] { Data("Ahab", new Color(1, 0, 0)), Data("Starbuck", new Color(0, 1, 0)), Data("Queequeg", new Color(1, 1, 0)) };
        emp.camLevel = Scene.Add<Camera>("level camera");
        emp.camFollow = Scene.Add<Camera>("follow camera");
        // With the follow camera disabled, Camera.main finds the level camera, which is the only
        // enabled one. UtilCameraFollowVehicle on the same object moves it only once it has a
        // target.
        emp.camFollow.enabled = false;
        emp.camFollow2 = emp.camFollow.gameObject.AddComponent<UtilCameraFollowVehicle>();
        emp.textCountdownTimer = Scene.Add<Text>("countdown");

        menu = Scene.Add<GameMenu>("menu");
        menu.menuTrack = Scene.Obj("track menu", menu.gameObject);
        menu.menuUpgrade = Scene.Obj("upgrade menu", menu.gameObject);
        menu.menuUpgrade.SetActive(false);
        menu.level = level;
        menu.preview = Scene.Obj("preview");
        // The preview Vehicle's body is its own Rigidbody. The preview starts inactive, so the
        // frame loop neither steps that body nor sends its behaviours messages.
        menu.preview.AddComponent<Vehicle>().body = menu.preview.AddComponent<Rigidbody>();
        menu.preview.SetActive(false);

        hud = Scene.Add<utilGameHUD>("hud");
        hud.e = emp;
        hud.textLap = Scene.Add<Text>("lap", hud.gameObject);
        hud.textCheckpoint = Scene.Add<Text>("checkpoint", hud.gameObject);
        hud.textTime = Scene.Add<Text>("time", hud.gameObject);
        hud.textPlace = Scene.Add<Text>("place", hud.gameObject);
        hud.textHealth = Scene.Add<Text>("health", hud.gameObject);
        hud.textAmmo = Scene.Add<Text>("ammo", hud.gameObject);
        hud.textWinners = Scene.Add<Text>("winners", hud.gameObject);
        hud.hudReady = Scene.Obj("ready", hud.gameObject);
        hud.hudRace = Scene.Obj("race", hud.gameObject);
        hud.hudFinished = Scene.Obj("finished", hud.gameObject);
        hud.hudDead = Scene.Obj("dead", hud.gameObject);

        view = Scene.Add<gameView>("view");
        view.emp = emp;
        view.text = Scene.Add<Text>("track name", view.gameObject);
        reserves = Scene.Add<GameTextState>("reserves");
        // reserves and Empresario hold the same gameSavedState component.
        reserves.state = emp.state;
        reserves.text = Scene.Add<Text>("reserves text", reserves.gameObject);
    }

    // A square track of the given side, checkpoint 0 at the start line.
    public static GameObject Planet(string name, float side)
    {
        GameObject planet = Scene.Obj(name);
        Track track = Scene.Add<Track>("track", planet);
        // Setting track.name renames the GameObject itself, because a component's name is its
        // object's name, so the "track" object ends up named after the planet.
        track.name = name;
        // The corners go (0, 0, 0), (0, 0, side), (side, 0, side), (side, 0, 0). With side 200,
        // each leg is 200 long and a full circuit back to checkpoint 0 is 800.
        track.checkpoints = new[] {
            Scene.Obj("checkpoint 0", track.gameObject, 0, 0, 0), Scene.Obj("checkpoint 1", track.gameObject, 0, 0, side),
            Scene.Obj("checkpoint 2", track.gameObject, side, 0, side), Scene.Obj("checkpoint 3", track.gameObject, side, 0, 0) };
        track.startingLocations = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // x = 4i - 6 gives -6, -2, 2 and 6: four slots 4 apart, centred on x = 0 and 10 units
            // before checkpoint 0, at z = -10.
            track.startingLocations[i] = Scene.Obj("start " + i, track.gameObject, 4 * i - 6, 0, -10);
        }
        return planet;
    }

    static GameRacerData Data(string name, Color color)
    {
        GameRacerData data = Scene.Add<GameRacerData>(name);
        data.name = name;
        data.vehicleColor = color;
        return data;
    }

    // A skiff archetype, parked away from the track with its joystick off until spawned.
    public static GameObject Skiff(string name, Track track)
    {
        GameObject root = Scene.Obj(name, null, 0, 0, -500);
        Rigidbody body = root.AddComponent<Rigidbody>();
        body.mass = 100;
        body.isKinematic = true;
        ConstantForce force = root.AddComponent<ConstantForce>();
        root.AddComponent<Vehicle>().body = body;
        PhysBoat boat = root.AddComponent<PhysBoat>();
        boat.inputRigidBody = body;
        boat.outputConstantForce = force;
        Racer racer = root.AddComponent<Racer>();
        racer.track = track;
        // supplies is indexed by supply type. The dynamo's supplyType is never set here, so it
        // stays 0 and spends supplies[0], which is 2. The cannon and the alchemical are given
        // types 1 and 2, matching the two entries of 3.
        racer.supplies = new[] { 2, 3, 3 };
        Part("hull", root);
        // The hinge joins this part's object to the root's body.
        Part("nopaint", root).gameObject.AddComponent<HingeJoint>().connectedBody = body;

        utilJoystickSkiff skiff = root.AddComponent<utilJoystickSkiff>();
        // A disabled behaviour is not live to the frame loop, so the joystick gets no Start,
        // FixedUpdate or Update until something enables it.
        skiff.enabled = false;
        skiff.body = body;
        skiff.racer = racer;
        // With this stub's curve, thrust falls in a straight line from 1 at 0 to 0.2 at 1 and
        // stays at 0.2 past 1. For example, Evaluate(0.5) is 0.6.
        skiff.thrustCurve = new AnimationCurve();
        skiff.thrustCurve.AddKey(new Keyframe(0, 1));
        skiff.thrustCurve.AddKey(new Keyframe(1, 0.2f));
        skiff.cannons = Scene.Obj("cannons", root);
        Cannon("cannon", skiff.cannons, 1, body);
        skiff.jets = Scene.Obj("jets", root);
        // The dynamo finds its Racer with GetComponentInParent, which starts at its own object and
        // walks up through jets to this root.
        Scene.Add<gameDynamo>("dynamo", skiff.jets);
        skiff.alchemicals = Scene.Obj("alchemicals", root);
        Cannon("alchemical", skiff.alchemicals, 2, body);

        GameObject brain = Scene.Obj("brain", root);
        sensorRacerDX dx = Scene.Add<sensorRacerDX>("sensor dx", brain);
        sensorRacerDX dz = Scene.Add<sensorRacerDX>("sensor dz", brain);
        dx.racer = dz.racer = racer;
        // Both sensors read the same racer; only the second one has its dz flag set.
        dz.dz = true;
        // Sensors and sensor neurons are listed in the same order, so index 0 is dx and index 1 is
        // dz in both arrays.
        skiff.brainSensorInputs = new Sensor[] { dx, dz };
        skiff.brainSensorNeurons = new[] { Scene.Add<Neuron>("neuron dx", brain), Scene.Add<Neuron>("neuron dz", brain) };
        skiff.brainNeuronMotorThrottle = Scene.Add<Neuron>("throttle", brain);
        skiff.brainNeuronMotorReins = Scene.Add<Neuron>("reins", brain);
        skiff.brainNeuronMotorHydro = Scene.Add<Neuron>("hydro", brain);
        skiff.brainNeuronMotorCannon = Scene.Add<Neuron>("cannon", brain);
        skiff.brainNeuronMotorAlch = Scene.Add<Neuron>("alch", brain);
        // There are only two wires: neuron dz into throttle (midpoint 1, slope 0.5) and neuron dx
        // into reins (midpoint 0.5, slope -4). The hydro, cannon and alch neurons get no wire
        // here.
        Wire(brain, skiff.brainSensorNeurons[1], skiff.brainNeuronMotorThrottle, 1, 0.5f);
        Wire(brain, skiff.brainSensorNeurons[0], skiff.brainNeuronMotorReins, 0.5f, -4);
        return root;
    }

    static MeshRenderer Part(string name, GameObject parent)
    {
        // Each part is a MeshRenderer with a Collider, on its own child object.
        MeshRenderer part = Scene.Add<MeshRenderer>(name, parent);
        part.gameObject.AddComponent<Collider>();
        return part;
    }

    static void Cannon(string name, GameObject parent, int supply, Rigidbody body)
    {
        gameWeaponCannon gun = Scene.Add<gameWeaponCannon>(name, parent);
        gun.supplyType = supply;
        gun.body = body;
        gun.recoil = 1;
        Part("barrel", gun.gameObject);
        // The single bullet has a Rigidbody but starts inactive, so the frame loop does not step
        // it.
        GameObject bullet = Scene.Add<Rigidbody>("bullet", gun.gameObject).gameObject;
        bullet.SetActive(false);
        gun.bullets = new[] { bullet };
    }

    public static WireLinear Wire(GameObject parent, Neuron from, Neuron to, float midpoint, float slope)
    {
        // The wire is named after its input neuron, for example "wire neuron dz", because a
        // component's name is its object's name.
        WireLinear wire = Scene.Add<WireLinear>("wire " + from.name, parent);
        wire.neuronInput = from;
        wire.neuronOutput = to;
        wire.midpoint = midpoint;
        wire.slope = slope;
        return wire;
    }
}

/// The lab scene: an OrbitalCommand breeding rovers from a leaderboard of blueprints.
public class LabScene
{
    public OrbitalCommand oc;
    public utilTeleporter teleporter;

    public LabScene()
    {
        // The command, its status text, the rally point and the leaderboard each sit on a separate
        // top-level object.
        oc = Scene.Add<OrbitalCommand>("orbital command");
        oc.rallyPoint = Scene.Obj("rally point").transform;
        oc.outputTextStatus = Scene.Add<Text>("status");
        oc.baseObjects = new[] { Rover() };
        oc.lb = Scene.Add<Leaderboard>("leaderboard");
        // scores, names and leaders are sized alike, and each leaders slot gets its own Blueprint,
        // all on the leaderboard's object.
        oc.lb.scores = new float[oc.lb.l];
        oc.lb.names = new string[oc.lb.l];
        oc.lb.leaders = new Blueprint[oc.lb.l];
        for (int i = 0; i < oc.lb.l; i++)
        {
            oc.lb.leaders[i] = oc.lb.gameObject.AddComponent<Blueprint>();
        }
        // initial is the base rover's Blueprint, which sits on an object that stays inactive.
        oc.lb.initial = oc.baseObjects[0].GetComponent<Blueprint>();
        teleporter = Scene.Add<utilTeleporter>("teleporter");
        teleporter.oc = oc;
        teleporter.speed = 1;
        teleporter.spawnPoint = new Vector3(0, 5, 0);
    }

    // The base rover, inactive: its speed sensor wired to its propeller through the blueprint's wire.
    static GameObject Rover()
    {
        GameObject root = Scene.Obj("rover");
        Rigidbody body = root.AddComponent<Rigidbody>();
        ConstantForce force = root.AddComponent<ConstantForce>();
        root.AddComponent<Vehicle>().body = body;
        SensorSpeed sensor = Scene.Add<SensorSpeed>("speed", root);
        sensor.body = body;
        Neuron sensorNeuron = Scene.Add<Neuron>("sensor neuron", root);
        Neuron motorNeuron = Scene.Add<Neuron>("motor neuron", root);
        MotorPropeller propeller = Scene.Add<MotorPropeller>("propeller", root);
        propeller.outputConstantForce = force;
        Avatar avatar = root.AddComponent<Avatar>();
        // There is one motor and one sensor, each paired with the neuron at the same index.
        avatar.motors = new Motor[] { propeller };
        avatar.motorNeurons = new[] { motorNeuron };
        avatar.sensors = new Sensor[] { sensor };
        avatar.sensorNeurons = new[] { sensorNeuron };
        // The wire lives under the rover and joins the rover's own neurons. Object.Instantiate
        // redirects public fields that point into the copied hierarchy, so a copy made with it
        // gets a wire between the copy's own neurons.
        root.AddComponent<Blueprint>().wires = new[] { RaceScene.Wire(root, sensorNeuron, motorNeuron, 0.5f, 1) };
        // The rover is inactive, so it gets no messages and no physics. Object.Instantiate copies
        // the active flag, so its copies also start inactive.
        root.SetActive(false);
        return root;
    }
}
