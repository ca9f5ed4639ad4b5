/*
 * A component that holds only a folder path and a supersize value.
 */
using UnityEngine;

public class ScreenshotHelperComponent : MonoBehaviour
{
    public string folder = "E:/manorcafe_screenshots/";
    public int superSize = 1;

}
