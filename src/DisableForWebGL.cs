/*
 * A component whose Awake has an empty body, so attaching it has no effect.
 */
using UnityEngine;

public class DisableForWebGL : MonoBehaviour {
	void Awake () {
	}
}
