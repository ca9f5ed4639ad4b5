/*
 * Flies a booster icon from where it is spawned to the scene's "PlayButton", then destroys itself.
 * SetTween has to run before Start, as UITweenHelper does right after instantiating the prefab.
 * SetTween finds the button, keeps its world position, Animator and Button, and chooses the
 * sprite. Start disables the button for the flight and gives control back to it when the icon
 * arrives.
 */
using DG.Tweening;
using FluxCore;
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class BoosterTweenComponent : MonoBehaviour
{
    public Sprite hammer;
    public Sprite rainbowHammer;
    public Sprite rainbow;
    public Sprite bombAndFirework;
    public Sprite doublePlanes;

    public Image image;

    public Ease xEaseType = Ease.InSine;
    public Ease yEaseType = Ease.Linear;

    public float startInterval = 0.5f;
    public float easeTime = 0.75f;
    public float endInterval = 0.5f;

    private BoosterType boosterType;

    private Vector3 target;

    private Button playButton;
    private Animator playButtonAnimator;

    private void Start()
    {
        RectTransform rt = transform.GetComponent<RectTransform>();
        
        // The button cannot be clicked during the flight, and only the Y tween's completion
        // enables it again.
        playButton.enabled = false;

        // With the default values the timeline is a 0.5 s wait, 0.75 s of movement and a 0.5 s
        // hold, so the object is destroyed after 1.75 s.
        DOTween.Sequence()
            .PrependInterval(startInterval)
            .Append(rt.DOMoveY(target.y, easeTime).SetEase(yEaseType).OnComplete(() => 
            {
                // The trigger and re-enable happen only while the scene resource holder has a HUD.
                if (SingletonComponent<SceneResourceHolder>.Instance.Hud != null)
                {
                    playButtonAnimator.SetTrigger("BoosterAdd");
                    playButton.enabled = true;
                }
            }))
            .Insert(startInterval, rt.DOMoveX(target.x, easeTime).SetEase(xEaseType))
            .AppendInterval(endInterval)
            .OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    public void SetTween(BoosterType boosterType)
    {
        this.boosterType = boosterType;

        // GameObject.Find only sees active objects, so an active object with exactly this name
        // must exist for the lines below.
        GameObject playButtonGameObject = GameObject.Find("PlayButton");

        target = playButtonGameObject.transform.position;

        playButtonAnimator = playButtonGameObject.GetComponent<Animator>();

        playButton = playButtonGameObject.GetComponent<Button>();

        // A booster type not listed here keeps whatever sprite the image already has.
        switch (boosterType)
        {
            case BoosterType.Hammer:
                image.sprite = hammer;
                break;
            case BoosterType.RainbowHammer:
                image.sprite = rainbowHammer;
                break;
            case BoosterType.Rainbow:
                image.sprite = rainbow;
                break;
            case BoosterType.DoublePlanes:
                image.sprite = doublePlanes;
                break;
            case BoosterType.BombAndFirework:
                image.sprite = bombAndFirework;
                break;
        }
    }
}
