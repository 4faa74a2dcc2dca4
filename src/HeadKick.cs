/*
 * Destroys its own game object two seconds after the component starts.
 */
using UnityEngine;

public class HeadKick : MonoBehaviour {

	void Start () {
		Destroy (gameObject, 2.0f);
	}
}
