/*
 * A vehicle with the health, energy, tiberium and heat stats that uiVehicleRover shows.
 */
using UnityEngine;

public class VehicleRover : Vehicle
{
    public float statHealth;
    public float statEnergy;
    public float statTiberium;
    public float statHeat;
}
