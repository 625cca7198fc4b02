using UnityEngine;

/// <summary>
/// Empty component; both Unity callbacks have no body.
/// </summary>
public class GameEventManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
