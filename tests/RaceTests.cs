/*
 * Plays the race scene as a player would: each test builds a RaceScene, calls the menu and
 * Empresario handlers that a click would call, steps the engine and checks objects, states and HUD
 * text. Loading takes one step, then on_race and one more step; waiting a further 155 steps covers
 * the countdown, after which racers drive. Racers are reached through the players array, index 0
 * being the main player, and tests that need only one racer build a kinematic one on its own
 * track.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1 to 10 and 16 to 18: the race scene of the example, as a player clicks through it.
public class RaceTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the engine is reset before every test.
    /// </summary>
    public RaceTests() { Engine.Reset(); }

    static RaceScene Load()
    {
        var race = new RaceScene();
        Engine.Step();
        // on_race sets stateShouldLoad, and the step after it loads the four racers.
        race.menu.on_race();
        Engine.Step();
        return race;
    }

    static RaceScene Started()
    {
        RaceScene race = Load();
        // 155 steps run out the countdown that starts at "Starting in 3 ...".
        Engine.Step(155);
        return race;
    }

    static Racer RacerOf(RaceScene race, int i) { return race.emp.players[i].GetComponent<Racer>(); }

    [Fact]
    public void Menu()
    {
        var race = new RaceScene();
        GameMenu menu = race.menu;
        menu.menuTrack.SetActive(false);
        // One step reopens the track menu hidden just above.
        Engine.Step();
        Assert.True(menu.menuTrack.activeSelf);
        Assert.False(menu.menuUpgrade.activeSelf);
        menu.on_upgrade();
        Assert.False(menu.menuTrack.activeSelf);
        Assert.True(menu.menuUpgrade.activeSelf);
        GameObject other = Scene.Obj("other");
        // on_showMenu hides the upgrade menu and shows the given object; on_menu then hides it
        // again and shows the kinematic preview.
        menu.on_showMenu(other);
        Assert.False(menu.menuUpgrade.activeSelf);
        Assert.True(other.activeSelf);
        menu.on_menu();
        Assert.True(menu.preview.activeSelf);
        Assert.True(menu.preview.GetComponent<Vehicle>().body.isKinematic);
        Assert.True(menu.menuTrack.activeSelf);
        Assert.False(other.activeSelf);
        // on_race hides the menus and preview and asks for the race to load.
        menu.on_race();
        Assert.False(menu.preview.activeSelf);
        Assert.False(menu.menuTrack.activeSelf);
        Assert.True(race.emp.stateShouldLoad);
    }

    [Fact]
    public void TrackChoice()
    {
        var race = new RaceScene();
        Empresario emp = race.emp;
        // on_nextTrack moves from planet 0 to planet 1 and hands its Track to both racer
        // templates; a second call goes back to planet 0.
        emp.on_nextTrack();
        Assert.False(emp.planets[0].activeSelf);
        Assert.True(emp.planets[1].activeSelf);
        Assert.Same(emp.planets[1].GetComponentInChildren<Track>(), emp.currentTrack);
        Assert.Same(emp.currentTrack, emp.rootMainPlayer.GetComponent<Racer>().track);
        Assert.Same(emp.currentTrack, emp.cpuRootPlayer.GetComponent<Racer>().track);
        // The view text shows the track's name only after a step.
        Engine.Step();
        Assert.Equal("Mars Run", race.view.text.text);
        emp.on_nextTrack();
        Assert.True(emp.planets[0].activeSelf);
        Assert.Same(emp.planets[0].GetComponentInChildren<Track>(), emp.currentTrack);
    }

    [Fact]
    public void RaceLoadAndCountdown()
    {
        RaceScene race = Load();
        Empresario emp = race.emp;
        Assert.Equal(4, emp.players.Length);
        Assert.Same(emp.mainPlayerData, emp.racerData[0]);
        // j is the pool index of the first CPU's data; CPU racers take the pool in turn from
        // there, so with j 2 racers 1 to 3 get entries 2, 0 and 1.
        int j = System.Array.IndexOf(emp.cpuPlayerPool, emp.racerData[1]);
        for (int i = 0; i < 4; i++)
        {
            Racer racer = RacerOf(race, i);
            Assert.Equal(emp.currentTrack.startingLocations[i].transform.position, racer.transform.position);
            Assert.True(racer.GetComponent<Rigidbody>().isKinematic);
            Assert.False(racer.driving);
            Assert.True(racer.GetComponent<utilJoystickSkiff>().enabled);
            Assert.Same(i == 0 ? emp.mainPlayerData : emp.cpuPlayerPool[(j + i - 1) % 3], racer.conductor);
            // Only the hull takes the conductor's colour; the unpainted parts and barrel stay
            // white, as does the main player template.
            MeshRenderer[] parts = racer.GetComponentsInChildren<MeshRenderer>();
            Assert.Equal(racer.conductor.vehicleColor, parts.First(p => p.name == "hull").material.color);
            Assert.Equal(new Color(1, 1, 1), parts.First(p => p.name == "nopaint").material.color);
            Assert.Equal(new Color(1, 1, 1), parts.First(p => p.name == "barrel").material.color);
        }
        Assert.Equal(new Color(1, 1, 1), emp.rootMainPlayer.GetComponentInChildren<MeshRenderer>().material.color);
        Assert.Same(emp.mainPlayer.GetComponent<Vehicle>(), emp.camFollow2.target);
        Assert.True(emp.camFollow.enabled);
        Assert.False(emp.camLevel.enabled);
        Assert.Equal("Starting in 3 ...", emp.textCountdownTimer.text);
        // After the countdown all four bodies turn dynamic, drive, and start with iframe set.
        Engine.Step(155);
        Assert.True(emp.stateIsStarted);
        for (int i = 0; i < 4; i++)
        {
            Assert.False(RacerOf(race, i).GetComponent<Rigidbody>().isKinematic);
            Assert.True(RacerOf(race, i).driving);
            Assert.True(RacerOf(race, i).iframe);
        }
    }

    static Racer LoneRacer()
    {
        // Kinematic so that the positions the test sets stay put between steps.
        Racer racer = Scene.Add<Rigidbody>("racer").gameObject.AddComponent<Racer>();
        racer.GetComponent<Rigidbody>().isKinematic = true;
        racer.track = RaceScene.Planet("track", 200).GetComponentInChildren<Track>();
        racer.supplies = new[] { 1, 4, 5 };
        return racer;
    }

    [Fact]
    public void RaceProgress()
    {
        Racer racer = LoneRacer();
        // At (100, 0, 200) dx is -1 and dz 0, and points = d0 / (d0 + 100) / 4 with d0 ≈ 223.6,
        // about 0.173.
        racer.transform.position = new Vector3(100, 0, 200);
        Engine.Step();
        Assert.Equal(-1, racer.dx, 4);
        Assert.Equal(0, racer.dz, 4);
        float d0 = new Vector3(100, 0, 200).magnitude;
        Assert.Equal(d0 / (d0 + 100) / 4, racer.points, 4);
        // Moving to (0, 0, 170) reaches checkpoint 1.
        racer.transform.position = new Vector3(0, 0, 170);
        Engine.Step();
        Assert.Equal(new[] { 0, 1, 2 }, new[] { racer.laps, racer.lastCheckpoint, racer.nextCheckpoint });
        // Three more positions finish the lap: laps 1, last checkpoint 0, next 1, and the supplies
        // change from 1, 4, 5 to 4, 5, 5.
        foreach (Vector3 p in new[] { new Vector3(200, 0, 190), new Vector3(200, 0, 10), new Vector3(10, 0, 0) })
        {
            racer.transform.position = p;
            Engine.Step();
        }
        Assert.Equal(new[] { 1, 0, 1 }, new[] { racer.laps, racer.lastCheckpoint, racer.nextCheckpoint });
        Assert.Equal(new[] { 4, 5, 5 }, racer.supplies);
        // Points are the lap count plus 10 / (10 + 200.25) / 4 ≈ 0.012, about 1.012.
        Assert.Equal(1 + 10 / (10 + new Vector3(10, 0, -200).magnitude) / 4, racer.points, 4);
    }

    [Fact]
    public void DamageAndBoost()
    {
        Racer racer = LoneRacer();
        Rigidbody body = racer.GetComponent<Rigidbody>();
        body.isKinematic = false;
        racer.damage(0.25f);
        Assert.Equal(0.75f, racer.hp);
        // Setting iframecounter to 1 and stepping makes the next hit do nothing, so hp stays at
        // 0.75.
        racer.iframecounter = 1;
        Engine.Step();
        racer.damage(0.25f);
        Assert.Equal(0.75f, racer.hp);
        // A boost adds 5 to the velocity along the given direction; a second one right away is
        // refused, and after 26 steps it works again, taking z to 10.
        Assert.True(racer.boost(5, new Vector3(0, 0, 1)));
        Assert.Equal(5, body.velocity.z);
        Assert.False(racer.boost(5, new Vector3(0, 0, 1)));
        Engine.Step(26);
        Assert.True(racer.boost(5, new Vector3(0, 0, 1)));
        Assert.Equal(10, body.velocity.z);
    }

    [Fact]
    public void RankingAndFinish()
    {
        RaceScene race = Started();
        Empresario emp = race.emp;
        // Racer 3 alone passing checkpoint 2 leads winners after two steps, with nobody finished
        // yet.
        RacerOf(race, 3).lastCheckpoint = 2;
        RacerOf(race, 3).nextCheckpoint = 3;
        Engine.Step(2);
        Assert.Equal(3, emp.winners[0]);
        Assert.Equal(0, emp.numWinners);
        // One lap finishes a racer: it stops driving, leads winners and counts as the first
        // winner.
        RacerOf(race, 2).laps = 1;
        Engine.Step();
        Assert.True(RacerOf(race, 2).finished);
        Assert.False(RacerOf(race, 2).driving);
        Assert.Equal(new[] { 2, 1 }, new[] { emp.winners[0], emp.numWinners });
        // The main player finishes second; place counts from 0, so place 1 shows as 2, and the
        // prize of 50 goes into the account.
        RacerOf(race, 0).laps = 1;
        Engine.Step();
        Assert.Equal(1, emp.place);
        Assert.Equal(0, emp.winners[1]);
        Assert.True(emp.stateIsFinished);
        Assert.Equal(50, emp.state.demandDepositAccount);
        Assert.Equal("You won 2 place. Prize is 50 Gold Certificates.", race.hud.textPlace.text);
        Assert.Equal(" Your Reserves contain 50 Gold Certificates", race.reserves.text.text);
        Assert.True(emp.racetimer > 0);
        // Racers waiting on the start line: none has points above 0 when the race starts.
        Engine.Reset();
        race = Load();
        foreach (GameObject player in race.emp.players)
        {
            player.transform.position = Vector3.zero;
        }
        Engine.Step(155);
        Assert.Equal(new[] { 0, 1, 2, 3 }, race.emp.winners.OrderBy(w => w));
    }

    [Fact]
    public void ExplodeAndRespawn()
    {
        RaceScene race = Started();
        Empresario emp = race.emp;
        GameObject first = emp.mainPlayer;
        Racer racer = RacerOf(race, 0);
        racer.lastCheckpoint = 1;
        racer.nextCheckpoint = 2;
        // The checkpoints and the emptied first supply must survive the respawn.
        racer.supplies[0] = 0;
        racer.hp = -1;
        // Three steps after hp drops below 0 the racer has exploded: hinge joints are gone, the
        // hull has its own Rigidbody, the root is kinematic and the dead HUD shows.
        Engine.Step(3);
        Assert.True(racer.hasExploded);
        Assert.Empty(racer.GetComponentsInChildren<HingeJoint>());
        Assert.NotNull(racer.GetComponentsInChildren<MeshRenderer>().First(p => p.name == "hull").GetComponent<Rigidbody>());
        Assert.True(racer.GetComponent<Rigidbody>().isKinematic);
        Assert.True(emp.stateIsRespawning);
        Assert.True(race.hud.hudDead.activeSelf);
        // 151 more steps destroy the wreck and build a new main player near checkpoint 1, driving
        // again.
        Engine.Step(151);
        Assert.True(first == null);
        Racer again = RacerOf(race, 0);
        Assert.Same(emp.mainPlayer, again.gameObject);
        Assert.Equal(new[] { 1, 2, 0 }, new[] { again.lastCheckpoint, again.nextCheckpoint, again.supplies[0] });
        Assert.True((again.transform.position - emp.currentTrack.checkpoints[1].transform.position).magnitude < 1);
        Assert.True(again.driving && !again.hasExploded);
        Assert.False(emp.stateIsRespawning);
        Assert.False(race.hud.hudDead.activeSelf);
    }

    [Fact]
    public void Exit()
    {
        RaceScene race = Started();
        Empresario emp = race.emp;
        GameObject[] players = emp.players.ToArray();
        RacerOf(race, 0).hp = -1;
        // Exiting while the main player waits to respawn must still destroy every racer and clear
        // every state flag and race HUD.
        Engine.Step(3);
        emp.on_exit();
        Engine.Step();
        Assert.All(players, p => Assert.True(p == null));
        Assert.True(emp.camLevel.enabled);
        Assert.False(emp.camFollow.enabled);
        Assert.False(emp.stateIsLoaded || emp.stateIsReady || emp.stateIsStarted || emp.stateIsFinished || emp.stateIsRespawning);
        Assert.False(race.hud.hudDead.activeSelf || race.hud.hudRace.activeSelf);
    }

    [Fact]
    public void RaceHud()
    {
        RaceScene race = Load();
        utilGameHUD hud = race.hud;
        Assert.True(hud.hudReady.activeSelf);
        Assert.False(hud.hudRace.activeSelf);
        Engine.Step(155);
        Racer racer = RacerOf(race, 0);
        // 0.756 shows as "Hull at 75%", so the percentage is rounded down.
        racer.hp = 0.756f;
        Engine.Step();
        Assert.False(hud.hudReady.activeSelf);
        Assert.True(hud.hudRace.activeSelf);
        Assert.False(hud.hudFinished.activeSelf);
        Assert.Equal("Checkpoint 1", hud.textCheckpoint.text);
        Assert.Equal("Lap 0", hud.textLap.text);
        Assert.Equal("Time " + (int)race.emp.racetimer + "s", hud.textTime.text);
        Assert.Equal("still racing", hud.textPlace.text);
        Assert.Equal("Hull at 75%", hud.textHealth.text);
        Assert.Equal("Armaments:\n 2 Hydro Charges\n 3 Cannonballs\n 3 Alchems", hud.textAmmo.text);
        Assert.Contains("<b> #", hud.textWinners.text);
        // The winners text holds four "#" entries, so splitting on "#" gives five pieces.
        Assert.Equal(5, hud.textWinners.text.Split('#').Length);
        // One lap finishes the main player and brings up the finished HUD.
        racer.laps = 1;
        Engine.Step();
        Assert.True(hud.hudFinished.activeSelf);
    }

    [Fact]
    public void Reserves()
    {
        var race = new RaceScene();
        // Two deposits add up to 35, shown after a step.
        race.emp.state.deposit(25);
        race.emp.state.deposit(10);
        Engine.Step();
        Assert.Equal(" Your Reserves contain 35 Gold Certificates", race.reserves.text.text);
    }

    [Fact]
    public void FollowCamera()
    {
        RaceScene race = Started();
        UtilCameraFollowVehicle follow = race.emp.camFollow2;
        Vector3 start = race.emp.mainPlayer.transform.position;
        // Fifty steps of driving move the main player more than 5; the camera then sits exactly at
        // the body plus offset.
        Engine.Step(50);
        Vector3 body = race.emp.mainPlayer.transform.position;
        Assert.True((body - start).magnitude > 5);
        Assert.Equal(body + follow.offset, follow.transform.position);
    }

    [Fact]
    public void RoverSliders()
    {
        VehicleRover rover = Scene.Add<VehicleRover>("rover");
        rover.body = rover.gameObject.AddComponent<Rigidbody>();
        rover.statHealth = 0.9f;
        rover.statEnergy = 0.5f;
        rover.statTiberium = 3;
        rover.statHeat = 40;
        uiVehicleRover ui = Scene.Add<uiVehicleRover>("ui");
        ui.focus = Scene.Add<UtilCameraFollowVehicle>("camera");
        ui.focus.target = rover;
        ui.sliderHealth = Scene.Add<UnityEngine.UI.Slider>("health");
        ui.sliderEnergy = Scene.Add<UnityEngine.UI.Slider>("energy");
        ui.sliderTiberium = Scene.Add<UnityEngine.UI.Slider>("tiberium");
        ui.sliderHeat = Scene.Add<UnityEngine.UI.Slider>("heat");
        Engine.Step();
        Assert.Equal(new[] { 0.9f, 0.5f, 3, 40 }, new[] { ui.sliderHealth.value, ui.sliderEnergy.value, ui.sliderTiberium.value, ui.sliderHeat.value });

        // Without a target, then without a focus, the sliders keep their values.
        rover.statHeat = 1;
        // statHeat is changed to 1, but with the target or the focus missing the sliders are not
        // updated.
        ui.focus.target = null;
        Engine.Step();
        ui.focus.target = rover;
        ui.focus = null;
        Engine.Step();
        Assert.Equal(40, ui.sliderHeat.value);
    }

    [Fact]
    public void RacerData()
    {
        var race = new RaceScene();
        // A racer data object keeps the name of its game object.
        GameRacerData unnamed = Scene.Add<GameRacerData>("Flask");
        Engine.Step();
        Assert.Equal("Flask", unnamed.name);
        Assert.Equal("Ahab", race.emp.cpuPlayerPool[0].name);
    }
}
