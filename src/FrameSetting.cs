/*
 * Caps the frame rate at 60 and, in Start, resets the window to the display's current resolution.
 * When the camera aspect falls in either of two narrow bands, it sets the height to width*16/9 and
 * forces the camera to targetRatio.
 */
using UnityEngine;

public class FrameSetting : MonoBehaviour {

    public float targetRatio = 0.5625f; // 16:9

    void Awake() {
        Application.targetFrameRate = 60;
        useGUILayout = false;
    }

    void Start() {
        var camera = GetComponent<Camera>();
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, false);
        if (0.486 < camera.aspect && camera.aspect < 0.487)
        {
            // Integer math: a width of 1080 gives 1080*16/9 = 1920.
            Screen.SetResolution(Screen.width, (Screen.width) * 16 / 9, false);
            camera.aspect = targetRatio;
        }
        if (0.59 < camera.aspect && camera.aspect < 0.6)
        {
            Screen.SetResolution(Screen.width, (Screen.width) * 16 / 9, false);
            camera.aspect = targetRatio;
        }
    }
}
