/*
 * Each frame, copies the health, energy, tiberium and heat stats of the rover the camera follows
 * into whichever sliders are assigned.
 */
using UnityEngine;

public class uiVehicleRover : MonoBehaviour {
    public UtilCameraFollowVehicle focus;

    public UnityEngine.UI.Slider sliderHealth;
    public UnityEngine.UI.Slider sliderEnergy;
    public UnityEngine.UI.Slider sliderTiberium;
    public UnityEngine.UI.Slider sliderHeat;

    void Update () {
        // Without a focus or a followed target, the sliders keep their last values.
        if (!focus)
            return;

        if (!focus.target)
            return;

        var vr = focus.target as VehicleRover;
        if (sliderHealth)
            sliderHealth.value = vr.statHealth;

        if (sliderEnergy)
            sliderEnergy.value = vr.statEnergy;

        if (sliderTiberium)
            sliderTiberium.value = vr.statTiberium;

        if (sliderHeat)
            sliderHeat.value = vr.statHeat;

    }
}
