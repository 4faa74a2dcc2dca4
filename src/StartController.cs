/*
 * Runs the start screen: it starts background music if none is playing, offers a daily coin
 * reward, shows exit ads on Escape and routes buttons to other scenes. The reward state lives in
 * PlayerPrefs as a collect count and the last collect date. checkReward reads them on Start;
 * collectReward pays out, then saveCollectDate stamps today and raises the count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartController : MonoBehaviour
{
    public GameObject reward;
    // Use this for initialization
    void Awake()
    {
        if (!SoundManager.instance.isBgPlaying()) {
            SoundManager.instance.playBgMusic(false);
        }
        
        
    }
    void Start()
    {
        if (checkReward())
        {
            showDailyReward();
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            
            Debug.Log("GetKeyDown Escape");
            AdsManager.Instance.showExitAds();
        }
    }

    public void onCharacter()
    {
        SceneManager.LoadScene("CharacterSelect");
    }
    public void onePlayer()
    {

        Data.setLastPlayEndless(false);

        SoundManager.instance.playClick();

        SceneManager.LoadScene("CharacterSelect");
    }
    public void oneEndless()
    {
        Data.setLastPlayEndless(true);
        SoundManager.instance.playClick();

        SceneManager.LoadScene("CharacterSelect");
    }
    public void options()
    {
        SoundManager.instance.playClick();
        SceneManager.LoadScene("Options");
    }


    public void collectReward()
    {
        // Pays by day number: count 0 gives 100 and count 4 gives 1200, and checkReward only
        // offers the reward while count is below 5.
        int[] rewards = new int[] { 100, 200, 500, 1000, 1200 };
        int count = PlayerPrefs.GetInt("collect_count", 0);
        Data.updateCoins(rewards[count]);
        saveCollectDate();
        reward.SetActive(false);
        Dictionary<string, string> map = new Dictionary<string, string>();
        // Reports the one-based day just collected, using the count read before saveCollectDate
        // raised it.
        map.Add("dayCount", (count+1) + "");
        Umeng.Analytics.Event("67", map);
        SoundManager.instance.playCoinCollection();
    }
    private bool checkReward()
    {
        int count = PlayerPrefs.GetInt("collect_count", 0);
        // After five collections the reward is never offered again.
        if (count >= 5)
        {
            return false;
        }
        string lastDate = PlayerPrefs.GetString("collect_date",string.Empty);
        if (lastDate == string.Empty)
        {
            return true;
        }
        System.DateTime now = System.DateTime.Now;
        string[] dates = lastDate.Split('-');
        // Compares unpadded year, month and day strings in the same form saveCollectDate writes
        // them, so a date stored earlier today blocks a second reward.
        if (dates[0] == now.Year+"" && dates[1] == now.Month+"" && dates[2] == now.Day+"")
        {
            return false;
        }
        return true;
    }
    private void saveCollectDate()
    {
        System.DateTime now = System.DateTime.Now;
        string dateNow = now.Year + "-" + now.Month + "-" + now.Day;
        PlayerPrefs.SetString("collect_date", dateNow);
        int count = PlayerPrefs.GetInt("collect_count", 0);
        count++;
        PlayerPrefs.SetInt("collect_count", count);
    }
    private void showDailyReward()
    {
        reward.SetActive(true);
        // Passes the number of rewards already collected to the panel.
        reward.GetComponent<DailyReward>().setDailyCount(PlayerPrefs.GetInt("collect_count", 0));
    }
}
