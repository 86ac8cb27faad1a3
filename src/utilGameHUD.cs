/*
 * Each frame, fills the race HUD texts from the main player's racer and the race state, then
 * toggles the ready, race, finished and dead panels from the state flags. Text updates are skipped
 * while there is no main player, but panel visibility is still refreshed.
 */
using UnityEngine;

public class utilGameHUD : MonoBehaviour {
    public Empresario e;

    public UnityEngine.UI.Text textLap;
    public UnityEngine.UI.Text textCheckpoint;
    public UnityEngine.UI.Text textTime;
    public UnityEngine.UI.Text textPlace;
    public UnityEngine.UI.Text textHealth;
    public UnityEngine.UI.Text textAmmo;
    public UnityEngine.UI.Text textWinners;

    public GameObject hudReady;
    public GameObject hudRace;
    public GameObject hudFinished;
    public GameObject hudDead;
    
    void Start () {
	}
	
	void Update () {
        if (e.mainPlayer != null)
        {
            Racer r = e.mainPlayer.GetComponentInChildren<Racer>();
            var c = r.nextCheckpoint;
            // Wraps the checkpoint index into the track's range, so a next index equal to the
            // checkpoint count shows as 0.
            c = c % r.track.checkpoints.Length;
            textCheckpoint.text = "Checkpoint " + c;

            textLap.text = "Lap " + r.laps;

            textTime.text = "Time " + (int)e.racetimer + "s";

            string placeText = "still racing";
            // A place of -1 means not yet placed; otherwise it is zero-based, so place 0 prints 1
            // and reads prizeValues[0].
            if (e.place != -1)
            {
                placeText = "You won " + (e.place + 1) + " place. Prize is " + e.prizeValues[e.place] + " Gold Certificates.";
            }
            textPlace.text = placeText;

            // hp is a fraction; 0.756 shows as 75 because the cast truncates.
            textHealth.text = "Hull at " + (int)(r.hp * 100) + "%";

            var ammoText = "Armaments:\n";
            ammoText += " " + r.supplies[0] + " Hydro Charges\n";
            ammoText += " " + r.supplies[1] + " Cannonballs\n";
            ammoText += " " + r.supplies[2] + " Alchems";
            textAmmo.text = ammoText;

            var winnersText = "Winners are: \n";
            for (var i = 0; i < e.numPlayers; i++)
            {
                var winner = e.winners[i];
                if (winner != -1)
                {
                    var winnerLine = " #" + (i+1)  + " : " + e.racerData[winner].name + ".\n";
                    // Slots holding -1 are skipped; racer index 0 is bolded with rich-text tags.
                    if (winner == 0) {
                        winnersText += "<b>" + winnerLine + "</b>";
                    }else{
                        winnersText += winnerLine;
                    }
                }
            }
            textWinners.text = winnersText;
        }

        // The ready panel shows only before the start.
        hudReady.SetActive(e.stateIsReady && ! e.stateIsStarted);
        hudRace.SetActive(e.stateIsStarted);
        hudFinished.SetActive(e.stateIsFinished);
        hudDead.SetActive(e.stateIsRespawning);
    }
}
