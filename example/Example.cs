/*
 * The start: runs the scene named by the first argument, "race" (the default) or "lab", through
 * the engine's stand-in, printing what the scene's texts show.
 */
using System;
using UnityEngine;

public static class Example
{
    public static void Main(string[] args)
    {
        Engine.Reset(1);
        if (args.Length > 0 && args[0] == "lab")
        {
            Lab();
        }
        else
        {
            Race();
        }
    }

    // The menu starts, then the player picks the next track and races; five minutes at most.
    static void Race()
    {
        var race = new RaceScene();
        Engine.Step();
        race.emp.on_nextTrack();
        race.menu.on_race();
        for (int frame = 1; frame <= 15000 && !race.emp.stateIsFinished; frame++)
        {
            Engine.Step();
            if (frame % 50 == 0)
            {
                utilGameHUD hud = race.hud;
                Console.WriteLine(string.Join(" | ", race.view.text.text, race.emp.stateIsStarted ? "Go" : race.emp.textCountdownTimer.text, hud.textLap.text,
                    hud.textCheckpoint.text, hud.textTime.text, hud.textHealth.text, hud.textAmmo.text.Replace("\n", ""), hud.textPlace.text));
            }
        }
        Engine.Step();
        Console.WriteLine(race.hud.textPlace.text);
        Console.WriteLine(race.hud.textWinners.text);
        Console.WriteLine(race.reserves.text.text);
    }

    // About 30 seconds of the lab, printing the status as vehicles spawn.
    static void Lab()
    {
        var lab = new LabScene();
        string status = "";
        for (int frame = 0; frame < 1500; frame++)
        {
            Engine.Step();
            if (lab.oc.outputTextStatus.text != status)
            {
                status = lab.oc.outputTextStatus.text;
                Console.WriteLine(status);
            }
        }
    }
}
