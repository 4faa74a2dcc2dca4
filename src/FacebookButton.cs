/*
 * Wires this object's Button so each click plays the shared click sound and then opens a Facebook
 * page in the browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookButton : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        GetComponent<Button>().onClick.AddListener(OpenFacebook);
	}
    public void OpenFacebook()
    {
        SoundManager.instance.playClick();
        Application.OpenURL("https://www.facebook.com/ExampleStudioPage");
    }
	
}
