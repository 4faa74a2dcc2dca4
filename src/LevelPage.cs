using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One page of the level select: its i-th button is level pageIndex × levelsCountInPage + i.
/// </summary>
public class LevelPage : MonoBehaviour
{
    [HideInInspector]
    public int pageIndex;

    public List<Button> levelButtons;

    // pageIndex is set after Instantiate, so the buttons are filled in Start.
    void Start()
    {
        for (int i = 0; i < levelButtons.Count; i++)
        {
            int level = pageIndex * LevelSelectController.levelsCountInPage + i;
            Button button = levelButtons[i];
            button.gameObject.SetActive(level < OneLevelMode.getLevelCount());
            button.transform.Find("Text").GetComponent<Text>().text = (level + 1) + "";
            button.transform.Find("Star").GetComponent<Star>().setValue(OneLevelMode.getLevelStar(level));
            button.transform.Find("Lock").gameObject.SetActive(level > OneLevelMode.getUnlockedLevel());
            button.onClick.AddListener(delegate { onLevel(level); });
        }
    }

    void onLevel(int level)
    {
        // A locked level does nothing.
        if (level > OneLevelMode.getUnlockedLevel())
            return;
        SoundManager.instance.playClick();
        OneLevelMode.saveLevelCurrent(level);
        SceneManager.LoadScene(OneLevelMode.getSceneName());
    }
}
