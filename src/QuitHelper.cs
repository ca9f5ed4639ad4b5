/*
 * Quits the application behind a black screen. QuitGame creates an object with this component and
 * a camera at depth 100 that clears to black and draws no layers. Start then hides every active
 * Canvas, waits one frame, and calls Application.Quit.
 */
using System.Collections;
using UnityEngine;

public class QuitHelper : MonoBehaviour
{
    private IEnumerator Start()
    {
        var allActiveCanvases = FindObjectsOfType<Canvas>();
        foreach (var canvas in allActiveCanvases)
        {
            canvas.gameObject.SetActive(false);
        }

        yield return null;
        Debug.Log("Triggering Application.Quit()");
        Application.Quit();
    }

    public static void QuitGame()
    {
        var go = new GameObject("GameQuit");
        go.AddComponent<QuitHelper>();
        var camera = go.AddComponent<Camera>();
        camera.cullingMask = 0;
        camera.clearFlags = CameraClearFlags.Color;
        camera.backgroundColor = Color.black;
        camera.depth = 100;
    }
}
