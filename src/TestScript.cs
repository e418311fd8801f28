/*
 * Loads the main scene when playButton is called, using the older Application.LoadLevel call.
 */
using UnityEngine;

public class TestScript : MonoBehaviour
{
    public void playButton()
    {
        Application.LoadLevel("main");
    }



}
