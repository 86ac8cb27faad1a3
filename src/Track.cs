using UnityEngine;

public class Track : MonoBehaviour {


public GameObject[] checkpoints;
public GameObject[] startingLocations;

public string name;

public void highlightCheckpoint(int index)
{
}

void Start () {
	
}

// Update is called once per frame
void Update () {
	
}

}
