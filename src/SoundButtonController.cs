/*
 * Drives the music and sound-effect mute buttons and keeps their state in the PlayerPrefs keys
 * "music" and "voice", where 1 means on and 2 means muted. Start first turns an unset key, which
 * reads as 0, into 1. It then applies the saved state to the SoundController singleton. Music
 * toggles its themeSource, while effects switch soundValue between 0.8 and 0 and save it under
 * "voiceHigh", which SoundController loads on Awake.
 */
using UnityEngine;

public class SoundButtonController : MonoBehaviour
{
    [SerializeField]
    private GameObject voiceMuted;
    [SerializeField]
    private GameObject musicMuted;
    // Start is called before the first frame update
    void Start()
    {
        CheckIfNew();

        if (PlayerPrefs.GetInt("music")==2)
        {
            musicMuted.SetActive(true);
            SoundController.instance.themeSource.enabled = false;
        }
        else
        {
            musicMuted.SetActive(false);
            SoundController.instance.themeSource.enabled = true;
        }

        // When effects are muted, soundValue stays as SoundController loaded it from voiceHigh,
        // which muting saved as 0.
        if (PlayerPrefs.GetInt("voice") == 2)
        {
            voiceMuted.SetActive(true);
        }
        else
        {
            voiceMuted.SetActive(false);
            PlayerPrefs.SetFloat("voiceHigh", 0.8f);
            SoundController.instance.soundValue = 0.8f;
        }
    }

   public void musicButton()
    {
        // Any value other than 1 counts as muted here, so the press turns music on.
        if (PlayerPrefs.GetInt("music") == 1)
        {
            PlayerPrefs.SetInt("music", 2);
            musicMuted.SetActive(true);
            SoundController.instance.themeSource.enabled=false;
        }
        else
        {
            PlayerPrefs.SetInt("music", 1);
            musicMuted.SetActive(false);
            SoundController.instance.themeSource.enabled = true;
        }
    }

    public void clickSoundButton()
    {
        if (PlayerPrefs.GetInt("voice") == 1)
        {
            PlayerPrefs.SetInt("voice", 2);
            voiceMuted.SetActive(true);
            PlayerPrefs.SetFloat("voiceHigh", 0);
            SoundController.instance.soundValue = 0;
        }
        else
        {
            PlayerPrefs.SetInt("voice", 1);
            PlayerPrefs.SetFloat("voiceHigh", 0.8f);
            SoundController.instance.soundValue = 0.8f;
            voiceMuted.SetActive(false);
        }
    }

    private void CheckIfNew()
    {
        if (PlayerPrefs.GetInt("music") == 0)
        {
            PlayerPrefs.SetInt("music", 1);
        }

        if (PlayerPrefs.GetInt("voice") ==0)
        {
            PlayerPrefs.SetInt("voice",1);
        }
    }
}
