/*
 * Keeps one persistent object holding the game's sound clips, the theme AudioSource on the same
 * object, and the effect volume soundValue that other scripts pass to PlayClipAtPoint.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController instance;
    public AudioClip clickSound;
    public AudioClip wrongSound;
    public AudioClip correctSound;
    public AudioClip levelUpSound;

    internal AudioSource themeSource;
    internal float soundValue;

    void Awake()
    {
        // A copy that arrives with a later scene destroys itself, so the first instance and its
        // music survive scene loads.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            themeSource = gameObject.GetComponent<AudioSource>();
            DontDestroyOnLoad(this);
            // Reads 0 if voiceHigh was never saved, until SoundButtonController sets 0.8.
            soundValue =PlayerPrefs.GetFloat("voiceHigh");
        }
        
    }
}
