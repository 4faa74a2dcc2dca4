/*
 * Shows the chosen player-one character's picture and name, then routes to the next scene after a
 * click sound: endless play, the level scene, level select, character select or the start screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PrepareOneController : MonoBehaviour
{
    public Image man;
    public Text name;
    // Use this for initialization
    void Awake()
    {
        Character  c = CharacterManager.findCharacterById(Data.getCharacterPlayer1());
        man.overrideSprite = Resources.Load<Sprite>(c.image);
        name.text = c.name;

    }
    private void OnDestroy()
    {
    }
    public void continueGame()
    {
        SoundManager.instance.playClick();
        // Endless mode goes straight to its scene; otherwise the current level is set to the
        // highest unlocked one before its scene name is looked up.
        if (Data.isLastPlayEndless()  )
        {
            SceneManager.LoadScene("OneEndless");
        }
        else
        {
            OneLevelMode.saveLevelCurrent(OneLevelMode.getUnlockedLevel());
            SceneManager.LoadScene(OneLevelMode.getSceneName());
        }
    }
    public void selectLevel()
    {
        SoundManager.instance.playClick();
        SceneManager.LoadScene("LevelSelect");
    }
    public void changeCharacter()
    {
        SoundManager.instance.playClick();
        Data.saveCharacterSelectPath("PrepareOne");
        SceneManager.LoadScene("CharacterSelect");
    }
    public void back()
    {
        SoundManager.instance.playClick();
        SceneManager.LoadScene("Start");
    }
}
