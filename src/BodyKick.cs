/*
 * Removes the object it sits on two seconds after it starts.
 */
using UnityEngine;

public class BodyKick : MonoBehaviour {
	void Start () {
		Destroy (gameObject, 2.0f);
	}
}
