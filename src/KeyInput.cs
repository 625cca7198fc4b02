/*
 * Deactivates its own game object on the first frame it updates.
 */
using UnityEngine;

public class KeyInput : MonoBehaviour {
    void Update () {
        gameObject.SetActive(false);
	}
}
