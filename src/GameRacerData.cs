using UnityEngine;

public class GameRacerData : MonoBehaviour
{

    public string name;
    public Color vehicleColor;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (name.Length == 0)
        {
            name = gameObject.name;
        }

    }

}
