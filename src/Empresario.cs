/*
 * Runs one race as a state machine driven from FixedUpdate. on_load raises stateShouldLoad, and
 * the next tick spawns numPlayers racers frozen in place. A countdown of warmuptime seconds then
 * unfreezes them, and during the race it ranks racers, records finishers, pays the main player's
 * prize and respawns exploded racers. Index 0 of players and racerData is the main player, and
 * indices from 1 are CPU racers. on_exit tears the race down, and on_nextTrack swaps which
 * planet's Track is used.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A game world containing tracks.
///
/// This deals with player and AI instances.
///
/// </summary>
public class Empresario : MonoBehaviour
{

    // state
    public bool stateShouldLoad = true; // set true when it needs loading
    public bool stateIsLoaded = false; // set true when it is finished loading
    public bool stateIsReady = false;
    public bool stateIsStarted = false; // race started
    public bool stateIsFinished = false; // all human and robots have made it to the finish line or fallen off etc
    public bool stateShouldReady = false; // set true when ready is clicked
    public bool stateIsRespawning = false;

    public float respawnTimer;
    public float respawnTime = 3;

    public float warmuptimer = 0;
    public float warmuptime = 1f;

    public GameObject world;
    public GameObject[] planets;
    public int planetIndex;
    public Track currentTrack;

    public GameRacerData mainPlayerData;

    public GameObject rootMainPlayer;
    public GameObject mainPlayer;
    public GameObject[] players;

    public int numPlayers = 4;
    public int maxlaps = 1;

    public float[] respawnTimers;
    public bool[] respawning;
    public int[] winners;
    public int numWinners;
    public int[] prizeValues;
    public int place;

    public GameObject cpuRootPlayer;
    public GameRacerData[] cpuPlayerPool;
    public GameRacerData[] racerData;

    public GameObject[] startingLocations;

    public float racetimer;
    public bool demo = false;

    public UtilCameraFollowVehicle camFollow2;
    public Camera camFollow;
    public Camera camLevel;
    public Text textCountdownTimer;
    public bool autostart;
    public gameSavedState state;

    /// <summary>
    /// Cycles to the next planet, wrapping to index 0 after the last, and points the racers under
    /// both spawn templates at its Track; spawnPlayer also assigns currentTrack to each new
    /// instance.
    /// </summary>
    public void on_nextTrack()
    {
        if (world != null)
        {
            world.SetActive(false);
        }
        planetIndex++;
        planetIndex %= planets.Length;
        world = planets[planetIndex];
        world.SetActive(true);
        currentTrack = world.GetComponentInChildren<Track>();

        Racer[] rs1 = rootMainPlayer.GetComponentsInChildren<Racer>();
        foreach (Racer racer in rs1)
        {
            racer.track = currentTrack;
        }
        Racer[] rs2 = cpuRootPlayer.GetComponentsInChildren<Racer>();
        foreach (Racer racer in rs2)
        {
            racer.track = currentTrack;
        }
    }

    /// <summary>
    /// Clears every progress flag and raises stateShouldLoad so the next FixedUpdate rebuilds the
    /// racers from scratch; the level camera stays on until spawnPlayer enables the follow camera
    /// for slot 0.
    /// </summary>
    public void on_load()
    {
        stateIsLoaded = false;
        stateIsReady = false;
        stateIsStarted = false;
        stateIsFinished = false;

        stateShouldLoad = true;
        stateShouldReady = false;

        // load terrains music etc as needed.
        camFollow.enabled = false;
        camLevel.enabled = true;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // setup kinematic
        if (stateShouldLoad && (!stateIsLoaded))
        {
            // The loading step runs once per on_load. All per-racer arrays are reallocated to
            // numPlayers, winners is filled with -1, and place stays -1 until the main player
            // finishes.
            players = new GameObject[numPlayers];
            respawnTimers = new float[numPlayers];
            respawning = new bool[numPlayers];
            winners = new int[numPlayers];
            for (int i = 0; i < numPlayers; i++)
            {
                winners[i] = -1;
            }
            numWinners = 0;
            place = -1;

            racerData = new GameRacerData[numPlayers];
            racerData[0] = mainPlayerData;
            // CPU racer data is taken from the pool in order, from a random start, wrapping
            // around: with a pool of 3 and j = 2, slots 1..3 get pool entries 2, 0, 1, and a small
            // pool repeats entries.
            int j = Random.Range(0, cpuPlayerPool.Length);
            for (int i = 1; i < numPlayers; i++)
            {
                racerData[i] = cpuPlayerPool[j];
                j = (j + 1) % cpuPlayerPool.Length;
            }

            for (int i = 0; i < numPlayers; i++)
            {
                // Racers spawn kinematic and not driving, so they hold at their start positions
                // until the countdown ends.
                spawnPlayer(i, null, false);
                Vehicle vehicle = players[i].GetComponentInChildren<Vehicle>();
                Racer racer = players[i].GetComponentInChildren<Racer>();
                vehicle.body.isKinematic = true;
                racer.driving = false;
                racer.conductor = racerData[i];
                racer.paint();
            }
            warmuptimer = 0;
            stateIsLoaded = true;
            stateShouldLoad = false;
        }

        // Until the start, every tick keeps all bodies frozen and calls on_start, which requests
        // readiness, so the countdown begins without a separate ready click.
        if (stateIsLoaded && (!stateIsStarted))
        {
            for (int i = 0; i < numPlayers; i++)
            {
                Vehicle vehicle = players[i].GetComponentInChildren<Vehicle>();
                Racer racer = players[i].GetComponentInChildren<Racer>();
                vehicle.body.isKinematic = true;
                racer.driving = false;
            }

            on_start();
        }

        // rendezvous
        if (stateShouldReady && (!stateIsReady) && (stateIsLoaded))
        {
            // Readiness is only taken once loading has finished, and the request flag is consumed
            // here.
            stateIsReady = true;
            stateShouldReady = false;
        }

        if (stateIsReady && (!stateIsStarted))
        {
            warmuptimer += Time.fixedDeltaTime;
            // The countdown label rounds the remaining time up: with warmuptime 1 and 0.02 s
            // elapsed, (int)0.98 + 1 shows "Starting in 1 ...".
            int c = (int)(warmuptime - warmuptimer) + 1;
            textCountdownTimer.text = "Starting in " + c + " ...";
            if (warmuptimer > warmuptime)
            {
                // Once warm-up has passed, every racer's body becomes dynamic and driving starts;
                // this block runs in a single tick because stateIsStarted is set right after it.
                for (int i = 0; i < numPlayers; i++)
                {
                    Vehicle vehicle = players[i].GetComponent<Vehicle>();
                    vehicle.body.isKinematic = false;
                    Racer racer = players[i].GetComponentInChildren<Racer>();
                    // give the car a second to stop bouncing in free fall
                    // danger of ai starting and reducing speed drastically, and ploughing into the start wall causing a  failed evolution
                    racer.iframecounter = 3;
                    racer.driving = true;

                }
                stateIsStarted = true;
            }

        }

        if (stateIsStarted)
        {
            racetimer += Time.fixedDeltaTime;
            {// get winner
                // Rebuilds the standings every race tick. Finished racers keep their order in
                // winners[0..numWinners), and the remaining slots are refilled by repeatedly
                // picking the unfinished racer with the most points, a selection sort from highest
                // to lowest.
                bool[] isWinnerArray = new bool[numPlayers];
                for (int j = 0; j < numPlayers; j++)
                {
                    isWinnerArray[j] = false; // all racers are not done
                }
                //last winner
                for (int j = 0; j < numWinners; j++)
                {
                    isWinnerArray[winners[j]] = true; // update with list of winners
                }

                // solve for the ones that might be dead or won't finish with a ranking of points
                for (int j = numWinners; j < numPlayers; j++)
                {
                    float bp = float.MinValue;
                    for (int i = 0; i < numPlayers; i++)
                    {
                        if (!isWinnerArray[i])
                        {
                            GameObject racerobj = players[i];
                            float points = racerobj.GetComponentInChildren<Racer>().points;
                            // On equal points the lower racer index keeps the slot, since only a
                            // strictly greater score replaces it.
                            if (points > bp)
                            {
                                bp = points;
                                winners[j] = i;
                            }
                        }
                    }
                    isWinnerArray[winners[j]] = true;
                }

                Racer mainRacer = mainPlayer.GetComponentInChildren<Racer>();
                // The main player's finishing position is the count of finishers before it, so
                // place 0 means first. place indexes prizeValues, which therefore needs at least
                // numPlayers entries. The deposit happens once because finished is set inside this
                // block.
                if ((mainRacer.laps >= maxlaps) && (!mainRacer.finished))
                {
                    // got a winner
                    mainRacer.finished = true;
                    place = numWinners;
                    state.deposit(prizeValues[place]);
                    winners[numWinners] = 0;
                    numWinners += 1;
                    mainRacer.driving = false;
                    // Setting stateIsFinished ends the race for the main player, but
                    // stateIsStarted stays true, so ranking, CPU finishes and respawns keep
                    // running.
                    stateIsReady = false;
                    stateShouldReady = false;
                    stateIsStarted = true;
                    stateIsFinished = true;
                }
                // A CPU racer is appended to winners in the tick it reaches maxlaps, and it stops
                // driving; slot 0 is skipped because it is handled above.
                for (int i = 1; i < numPlayers; i++)
                {
                    GameObject robo = players[i];
                    Racer roboracer = robo.GetComponentInChildren<Racer>();
                    if ((roboracer.laps >= maxlaps) && (!roboracer.finished))
                    {
                        // got a winner
                        roboracer.finished = true;
                        winners[numWinners] = i;
                        numWinners += 1;
                        roboracer.driving = false;
                    }
                }
            }
        }

        // Respawn runs in stages across ticks. The first tick after an explosion marks the racer
        // and zeroes its timer, later ticks add fixedDeltaTime, and after respawnTime seconds a
        // fresh instance replaces it. Finished racers that explode are not respawned.
        if (stateIsStarted)
        {
            for (int i = 0; i < numPlayers; i++)
            {
                Racer racer = players[i].GetComponentInChildren<Racer>();
                if (racer.hasExploded)
                {
                    if (!respawning[i])
                    {
                        if (!racer.finished)
                        {
                            respawning[i] = true; // next frame to take care of this
                            respawnTimers[i] = 0;
                        }
                    }
                    else
                    {
                        respawnTimers[i] += Time.fixedDeltaTime;
                        if (respawnTimers[i] > respawnTime)
                        {
                            // The old object is kept until the replacement is set up, because its
                            // Racer supplies the laps, checkpoints and supplies copied into the
                            // new one.
                            GameObject previous = players[i];
                            spawnPlayer(i, racer, true);
                            Racer racer2 = players[i].GetComponentInChildren<Racer>();
                            racer2.conductor = racerData[i];
                            racer2.paint();
                            respawning[i] = false;
                            racer2.lastCheckpoint = racer.lastCheckpoint;
                            racer2.nextCheckpoint = racer.nextCheckpoint;
                            racer2.hasExploded = false;
                            racer2.driving = true;
                            racer2.iframecounter = 3;
                            Destroy(previous);
                        }
                    }
                }
            }
            stateIsRespawning = respawning[0];
        }
    }

    public void on_start()
    {
        stateShouldReady = true;
    }

    /// <summary>
    /// Destroys every racer object and clears all flags, including stateShouldLoad, so nothing
    /// reloads until on_load is called again.
    /// </summary>
    public void on_exit()
    {
        Destroy(mainPlayer);
        mainPlayer = null;
        players[0] = null;
        for (int i = 1; i < numPlayers; i++)
        {
            Destroy(players[i]);
            players[i] = null;
        }
        camFollow.enabled = false;
        camLevel.enabled = true;

        stateIsLoaded = false;
        stateIsReady = false;
        stateIsStarted = false; // race started
        stateIsFinished = false; // all human and robots have made it to the finish line or fallen off etc
        stateShouldLoad = false;
        stateShouldReady = false;
        stateIsRespawning = false;
    }

    /// <summary>
    /// Creates racer slot i from the main or CPU template. The position comes from the current
    /// track's starting location, or from that racer's last checkpoint when from is given and its
    /// lastCheckpoint is not 0, so respawns resume there. alive chooses whether the body is dynamic
    /// and the racer is driving.
    /// </summary>
    public void spawnPlayer(int i, Racer from, bool alive)
    {
        // make a new instance of main player with vehicle lifesaver etc enabled
        GameObject archetype = i == 0 ? rootMainPlayer : cpuRootPlayer;
        Transform ss = startingLocations[i].transform;
        ss = currentTrack.startingLocations[i].transform;

        if (from != null)
        {
            print("from " + from.lastCheckpoint);
            if (from.lastCheckpoint != 0)
            {
                ss = currentTrack.checkpoints[from.lastCheckpoint].transform;
            }
        }

        GameObject pl = Instantiate(
            archetype,
            ss.position,
            ss.rotation) as GameObject;
        pl.transform.parent = this.transform;
        pl.SetActive(true);
        players[i] = pl;
        if (i == 0)
        {
            mainPlayer = pl;
        }

        // The body's pose is set again and its velocities zeroed, so the new instance starts at
        // rest at the spawn transform.
        Vehicle v = pl.GetComponent<Vehicle>();
        v.body.gameObject.transform.position = ss.position;
        v.body.gameObject.transform.rotation = ss.rotation;
        v.body.velocity = new Vector3(0, 0, 0);
        v.body.angularVelocity = new Vector3(0, 0, 0);
        v.body.isKinematic = !alive;
        Racer r = pl.GetComponentInChildren<Racer>();
        r.track = currentTrack;
        r.driving = alive;
        // Progress carried over from the replaced instance: laps, both checkpoints and the first
        // three supplies entries.
        if (from != null)
        {
            r.laps = from.laps;
            r.lastCheckpoint = from.lastCheckpoint;
            r.nextCheckpoint = from.nextCheckpoint;
            print("chcekpoint" + r.nextCheckpoint);
            r.supplies[0] = from.supplies[0];
            r.supplies[1] = from.supplies[1];
            r.supplies[2] = from.supplies[2];
        }
        utilJoystickSkiff skiff = pl.GetComponentInChildren<utilJoystickSkiff>();
        if (skiff != null)
        {
            skiff.enabled = true;
            // Slot 0 is driven by the CPU only in demo mode; every other slot is always CPU
            // controlled.
            skiff.cpu = i == 0 ? demo : true;
        }

        // Spawning the main player switches from the level camera to the follow camera and aims it
        // at the new vehicle.
        if (i == 0)
        {
            camFollow.enabled = true;
            camLevel.enabled = false;
            camFollow2.target = v;
        }
    }


}
