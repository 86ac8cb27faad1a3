/*
 * Boosts the parent racer forward after a boost request, spending one unit of its supply (the
 * hydro charges) when the racer's boost goes out; the racer keeps the cooldown. Callers set
 * shouldBoost every step, and each step clears it.
 */
using UnityEngine;

public class gameDynamo : MonoBehaviour
{
    public float power = 10;
    public int supplyType;

    public bool shouldBoost;

    void FixedUpdate()
    {
        if (shouldBoost)
        {
            Racer racer = GetComponentInParent<Racer>();
            if (racer.supplies[supplyType] >= 1 && racer.boost(power, transform.forward))
            {
                racer.supplies[supplyType]--;
            }
        }
        shouldBoost = false;
    }
}
