/*
 * Spawns short-lived UI tween objects from prefabs under Resources/Prefabs/Tween and places them
 * on the canvas named "MainCanvas". Each creator instantiates a prefab, parents it, resets its
 * scale, puts it at a world position and configures its tween component. That component's own
 * Start then runs the animation and destroys the object. The Type enum chooses which text or
 * booster prefab CreateUITweenGameObject loads.
 */
using UnityEngine;
using Match3;
using UnityEngine.UI;
using DG.Tweening;

public class UITweenHelper : MonoBehaviour
{
    public enum Type
    {
        NotSkinnableItem,
        SkinPurchase,
        Booster
    }

    public TextTweenComponent CreateUITextTween(Type type, Vector3 position, string text, int yShift, float duration)
    {
        GameObject obj = CreateUITweenGameObject(type);

        // SetParent keeps the world transform, so the local scale it adjusts is reset to 1
        // afterwards. The position is set last, in world space.
        obj.transform.SetParent(GameObject.Find("MainCanvas").transform);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.position = position;

        // The prefab chosen by type must carry a TextTweenComponent. It is configured here, before
        // its Start runs the tween.
        TextTweenComponent script = obj.GetComponent<TextTweenComponent>();
        script.SetTween(text, yShift, duration);

        return script;
    }

    public void CreateSkinPurchaseTween(Type type, Vector3 position, string text, int yShift, float duration)
    {
        GameObject obj = CreateUITweenGameObject(type);

        obj.transform.SetParent(GameObject.Find("MainCanvas").transform);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.position = position;

        TextTweenComponent script = obj.GetComponent<TextTweenComponent>();
        script.SetTween(text, yShift, duration);

        // GetComponentInChildren also searches the object itself and returns the first Image
        // found. That Image fades over the same duration as the text, so both are gone when the
        // text tween destroys the object.
        Image image = obj.GetComponentInChildren<Image>();
        Color targetColor = image.color;
        targetColor.a = 0;
        image.DOColor(targetColor, duration);
    }

    public void CreateBoosterTween(BoosterType boosterType, Vector3 position, int boosterAmount)
    {
        GameObject obj = CreateUITweenGameObject(Type.Booster);

        obj.transform.SetParent(GameObject.Find("MainCanvas").transform);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.position = position;

        // SetTween runs right away, before BoosterTweenComponent.Start, which needs the target
        // this call stores.
        BoosterTweenComponent script = obj.GetComponent<BoosterTweenComponent>();
        script.SetTween(boosterType);
    }

    public void CreateRewardTween(RewardsAreaItem rewardsAreaItem, int reasonId)
    {
        GameObject obj = null;
        // The prefab is chosen by the source item's size and given the same reward data, so the
        // clone matches the original.
        switch (rewardsAreaItem.type)
        {
            case RewardsAreaItemType.Small:
                obj = Instantiate(Resources.Load("Prefabs/Tween/RewardsAreaItemSmallTween")) as GameObject;
                break;
            case RewardsAreaItemType.Medium:
                obj = Instantiate(Resources.Load("Prefabs/Tween/RewardsAreaItemMediumTween")) as GameObject;
                break;
            case RewardsAreaItemType.Large:
                obj = Instantiate(Resources.Load("Prefabs/Tween/RewardsAreaItemLargeTween")) as GameObject;
                break;
        }

        RewardsAreaItem rewardsAraItem = obj.GetComponent<RewardsAreaItem>();
        rewardsAraItem.Init(rewardsAreaItem.GetRewardData());

        obj.transform.SetParent(GameObject.Find("MainCanvas").transform);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        // The clone starts exactly where the source item sits.
        obj.transform.position = rewardsAreaItem.transform.position;

        RewardsAreaItemTween rewardsAreaItemTween = obj.GetComponent<RewardsAreaItemTween>();
        // reasonId is passed on unchanged to the reward tween.
        rewardsAreaItemTween.Init(rewardsAreaItem.GetRewardData(), reasonId);
    }

    private GameObject CreateUITweenGameObject(Type type)
    {
        switch (type)
        {
            case Type.NotSkinnableItem:
                return Instantiate(Resources.Load("Prefabs/Tween/UINotSkinnableItemTextTween")) as GameObject;
            case Type.SkinPurchase:
                return Instantiate(Resources.Load("Prefabs/Tween/UISkinPurchaseTween")) as GameObject;
            case Type.Booster:
                return Instantiate(Resources.Load("Prefabs/Tween/UIBoosterTween")) as GameObject;
        }

        // Any Type value not listed above yields null.
        return null;
    }
}
