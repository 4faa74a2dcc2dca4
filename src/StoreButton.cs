/*
 * Wires this Button to a click sound and the app's store page: Android builds a Google Play link
 * from the app identifier, iPhone opens a fixed App Store link, and other platforms open nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreButton : MonoBehaviour {

    // Use this for initialization
    void Awake () {
        GetComponent<Button>().onClick.AddListener(OpenStorePage);
	}
    public void OpenStorePage()
    {
        SoundManager.instance.playClick();
        if (Application.platform == RuntimePlatform.Android)   
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        } else if(Application.platform == RuntimePlatform.IPhonePlayer){
            Application.OpenURL("https://itunes.apple.com/app/example-game/idYOUR_APP_ID?mt=8");
        }
    }
}
