using UnityEngine;

public class CenterOfMass : MonoBehaviour
{
    public Rigidbody body; // on a vehicle クルマ
    public Vector3 centerOfMass; // this rigidbody's COM car's RB

    // Use this for initialization
    void Start()
    {
        body.centerOfMass = centerOfMass;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
