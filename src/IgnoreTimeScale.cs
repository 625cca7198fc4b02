/*
 * Rotates the object each frame by angleSpeed times unscaled frame time, so Time.timeScale has no
 * effect.
 */
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour {


	public bool X;
	public bool Y;
	public bool Z;
	public float angleSpeed = 45f;

	void Update () {
		transform.Rotate(new Vector3(Global.boolToInt(X),Global.boolToInt(Y),Global.boolToInt(Z)) * angleSpeed * Time.unscaledDeltaTime);
	}
}
