/*
 * Each frame, moves its object to the target vehicle's body position plus offset; without a
 * target it stays where it is.
 */
using UnityEngine;

public class UtilCameraFollowVehicle : MonoBehaviour
{
    public Vehicle target;
    public Vector3 offset = new Vector3(0, 10, -20);

    void Update()
    {
        if (!target)
            return;

        transform.position = target.body.position + offset;
    }
}
