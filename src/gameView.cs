/*
 * Each frame, writes the current track's name into a UI text.
 */
using UnityEngine;

public class gameView : MonoBehaviour 
{
    public Empresario emp;
    public UnityEngine.UI.Text text;
    void Start() 
    {
    }

    void Update()
    {
        text.text = emp.currentTrack.name;
    }
}
