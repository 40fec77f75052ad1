/*
 * Deactivates its own GameObject as soon as Awake runs.
 */
using UnityEngine;

public class DisableWithOnlineHighscore : MonoBehaviour {
	#region MonoBehaviour implementation
	void Awake () {
		gameObject.SetActive(false);
	}
	#endregion
}
