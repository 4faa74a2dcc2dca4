using UnityEngine;

/// <summary>
/// Plays the music and the sounds; made when first asked for and kept across scenes.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;

    public static SoundManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("SoundManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<SoundManager>();
            }
            return _instance;
        }
    }

    private AudioSource bgSource;
    private AudioSource effectSource;

    void Awake()
    {
        bgSource = gameObject.AddComponent<AudioSource>();
        bgSource.clip = Resources.Load<AudioClip>("Sounds/bg");
        bgSource.loop = true;
        effectSource = gameObject.AddComponent<AudioSource>();
    }

    public bool isBgPlaying()
    {
        return bgSource.isPlaying;
    }

    public void playBgMusic(bool restart)
    {
        if (restart || !bgSource.isPlaying)
            bgSource.Play();
    }

    public void playClick()
    {
        effectSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/click"));
    }

    public void playCoinCollection()
    {
        effectSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/coin"));
    }

    /// <summary>
    /// index is Man's collision sound index, one clip for each pair of part tags.
    /// </summary>
    public void playCollision(int index)
    {
        effectSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/collision" + index));
    }

    /// <summary>
    /// Hits slow the game down; the sounds keep their normal pitch.
    /// </summary>
    public void noSlowdown()
    {
        bgSource.pitch = 1;
        effectSource.pitch = 1;
    }
}
