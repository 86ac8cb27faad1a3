/*
 * Spawns evolving vehicles under rallyPoint. Every spawnTime seconds it counts active vehicles and
 * destroys inactive ones. While under spawnSizeMax, it clones a random base object whose Blueprint
 * takes genes from the Leaderboard, mutates them and builds its wires.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrbitalCommand : MonoBehaviour
{
    public GameObject[] baseObjects;
    public Transform rallyPoint;

    public int spawnSize;
    public int spawnSizeMax = 100;
    public float spawnTime = 2.5f;
    public float spawnCounter = 1;

    public Text outputTextStatus;
    public Leaderboard lb;

    void Update()
    {
        // The counter advances by one per spawnTime seconds; because it starts at 1, the first
        // spawn happens on the first frame.
        spawnCounter += Time.deltaTime / spawnTime;

        if (spawnCounter > 1)
        {
            spawnCounter -= 1;

            spawnSize = 0;
            Vehicle[] vs = rallyPoint.GetComponentsInChildren<Vehicle>();
            foreach (Vehicle v in vs)
            {
                if (v.isActiveAndEnabled)
                {
                    spawnSize += 1;
                }
                else
                {
                    GameObject o = v.gameObject;
                    o.SetActive(false);
                    Destroy(o);
                }
            }

            if (spawnSize >= spawnSizeMax) { return; }

            if (baseObjects == null) { return; }
            if (baseObjects.Length < 1) { return; }

            GameObject original = baseObjects[Random.Range(0, baseObjects.Length)];

            // Random.Range(0, 0) yields 0, so the clone keeps the base's local rotation; it is
            // placed at a fixed height of 5.
            GameObject clone = Instantiate(original,
                new Vector3(0, 5f, 0),
                original.transform.localRotation * Quaternion.Euler(0, Random.Range(0, 0), 0)) as GameObject;
            clone.name = "clone";
            clone.transform.SetParent(rallyPoint);
            clone.SetActive(true);
            spawnSize++;
            if (outputTextStatus)
            {
                outputTextStatus.text = spawnSize + " Vehicles";
            }

            // Order matters: get loads the genes, mutate changes them and refreshes values, and
            // build writes them to the wires.
            Blueprint blue = clone.GetComponentInChildren<Blueprint>();
            lb.get(blue);
            blue.mutate();
            blue.build();
        }
    }
}
