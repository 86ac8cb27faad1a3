using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game text execution state.
/// 
/// Shows the player's reserves as text.
/// 
/// </summary>
public class GameTextState : MonoBehaviour
{

    public gameSavedState state;

    public Text text;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        text.text = " Your Reserves contain " + state.demandDepositAccount + " Gold Certificates";
    }
}
