using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The menus' buttons: each plays the click sound and opens a scene.
/// </summary>
public class ButtonEvents : MonoBehaviour
{
    // The operation that practice mode pins: 1 +, 2 -, 3 x, 4 /; any other value keeps it random.
    public static int mode;

    public void sceneButton(string sceneName)
    {
        AudioSource.PlayClipAtPoint(SoundController.instance.clickSound, Vector3.zero, SoundController.instance.soundValue);
        SceneManager.LoadScene(sceneName);
    }

    public void practiceButton(int operation)
    {
        mode = operation;
        sceneButton("practiceMode");
    }
}
