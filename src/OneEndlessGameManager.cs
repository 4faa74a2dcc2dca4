using UnityEngine;

/// <summary>
/// Endless mode: offers relive when the player dies.
/// </summary>
public class OneEndlessGameManager : MonoBehaviour
{
    public GameObject relivePanel;
    public OneEndlessManGenManager manGenManager;

    void Awake()
    {
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(onManEntityDie);
    }

    void OnDestroy()
    {
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(onManEntityDie);
    }

    private void onManEntityDie(Man man)
    {
        // The panel waits for the player's two-second fall.
        if (!man.gameObject.CompareTag("AI"))
        {
            Invoke("showRelive", 2);
        }
    }

    private void showRelive()
    {
        relivePanel.SetActive(true);
    }

    public void resurrection()
    {
        relivePanel.SetActive(false);
        manGenManager.genPlayer();
        EventService.Instance.GetEvent<MessageImp.GAME_RELIVE>().Publish();
    }
}
