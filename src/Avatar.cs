using UnityEngine;

/// <summary>
/// The player in a game.
/// 
/// This holds the state of the player 
/// minigame inside. It can read and write
/// the game state.
/// 
/// </summary>
public class Avatar : MonoBehaviour
{

    public Motor[] motors;
    public Neuron[] motorNeurons;
    public Sensor[] sensors;
    public Neuron[] sensorNeurons;

    // Update is called once per frame
    void FixedUpdate()
    {
        for (int i = 0; i < motors.Length; i++)
        {
            motors[i].inputValue = motorNeurons[i].axon;
        }
        for (int i = 0; i < sensors.Length; i++)
        {
            sensorNeurons[i].synapse = sensors[i].output;
        }

    }
}
