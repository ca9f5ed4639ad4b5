/*
 * Stores the flag passed to Init and shows enabledSprite on the image when it is true,
 * disabledSprite otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButtonComponent : MonoBehaviour
{
  public Image image;
  public Sprite enabledSprite;
  public Sprite disabledSprite;
  
  private bool isEnabled;
  
  public void Init(bool isEnabled)
  {
    this.isEnabled = isEnabled;
    if (this.isEnabled)
    {
      image.sprite = enabledSprite;
    }
    else
    {
      image.sprite = disabledSprite;
    }
  }
}
