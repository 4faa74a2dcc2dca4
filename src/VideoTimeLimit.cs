/*
 * Shows a draining ring offering a revive video for CountDownTime seconds, then reveals the
 * buttons and hides itself. Watching the video stops the timer and asks AdsManager for a reward
 * video tagged "relive". Only ad callbacks with that tag are handled here. A completed video calls
 * the manager's resurrection, and a closed one reveals the buttons after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VideoTimeLimit : MonoBehaviour
{
    public Image circle;
    public GameObject btns;
    public OneEndlessGameManager manager;

    public float CountDownTime = 6;

    // Use this for initialization
    void Awake()
    {
        // Subscribed in Awake rather than OnEnable, so callbacks still arrive while this panel is
        // hidden.
        AdsManager.Instance.onRewardVideoComplete += onReliveComplete;
        AdsManager.Instance.onRewardVideoClose += onVideoClosed;
    }

    void OnDestroy()
    {
        AdsManager.Instance.onRewardVideoComplete -= onReliveComplete;
        AdsManager.Instance.onRewardVideoClose -= onVideoClosed;
    }

    void OnEnable()
    {
        // Runs again each time the panel is shown; the string form is what lets StopCoroutine by
        // name stop it.
        StartCoroutine("countDown");
    }

    private IEnumerator countDown() {
        // The ring drains from 1 to 0 relative to the start value; the time left is counted in a
        // copy, so each showing of the panel starts from the full CountDownTime.
        float baseTime = CountDownTime;
        float time = baseTime;
        while (true)
        {
            // Each frame the fill is the share of time left; with a start of 6, after 3 seconds it
            // is 0.5.
            circle.fillAmount = time / baseTime;
            yield return 0;
            time -= Time.deltaTime;
            if (time < 0)
            {
                circle.fillAmount = 0;
                // Waits one more frame so the empty ring is drawn before the panel hides.
                yield return 0;
                break;
            }
        }
        btns.SetActive(true);
        gameObject.SetActive(false);
    }

    public void onVideo()
    {
        StopCoroutine("countDown");
        AdsManager.Instance.showRewardVideo("relive");
    }

    public void onDismiss()
    {
        StopCoroutine("countDown");
        btns.SetActive(true);
        gameObject.SetActive(false);
    }

    IEnumerator showResult()
    {
        yield return new WaitForSeconds(0.1f);

        btns.SetActive(true);
        gameObject.SetActive(false);
    }

    private void onVideoClosed(string from)
    {

        if (from == "relive")
        {
            // The 0.1 second wait in showResult gives onReliveComplete a chance to stop it before
            // the buttons are shown.
            StartCoroutine("showResult");
        }
    }

    private void onReliveComplete(string from)
    {
        if (from == "relive")
        {
            // Cancels a pending result display so the revive replaces it.
            StopCoroutine("showResult");
            manager.resurrection();
        }
    }
}
