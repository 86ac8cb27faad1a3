/*
 * Keeps l blueprint slots with scores as a gene pool. Start seeds them from initial's wires or at
 * random, and addScore overwrites a random slot only when the new score beats it. get copies a
 * randomly chosen slot into another blueprint; choices are random rather than by rank, so getBest
 * returns any slot.
 */
using UnityEngine;

public class Leaderboard : MonoBehaviour
{

    public int l = 10;

    public float[] scores;
    public Blueprint[] leaders;
    public string[] names;
    public Blueprint initial;


    // Use this for initialization
    void Start()
    {

        if (initial)
        {
            initial.write();
        }

        for (int i = 0; i < l; i++)
        {

            if (initial != null)
            {
                leaders[i].specs = initial.specs.Clone() as Spec[];
            }
            else
            {
                leaders[i].randomize();
            }
            leaders[i].s2v();
        }
    }

    public void addScore(float score, Blueprint blue, string name)
    {
        // A score of 5 against a slot holding 3 replaces it, while 2 leaves the pool unchanged
        // even if other slots hold less.
        int k = Random.Range(0, l);
        if (score > scores[k])
        {
            scores[k] = score;
            leaders[k].specs = blue.specs.Clone() as Spec[];
            leaders[k].s2v();
            names[k] = name;
        }
    }

    public Blueprint getBest()
    {
        int k = Random.Range(0, l);
        return leaders[k];
    }

    public void get(Blueprint b)
    {
        Spec[] temp = getBest().specs.Clone() as Spec[];
        if (temp == null)
        {

            if (initial == null)
            {
                b.randomize();
            }
            else
            {

                b.specs = initial.specs.Clone() as Spec[];
            }
        }
        else
        {
            b.specs = temp;
        }
        b.s2v();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
