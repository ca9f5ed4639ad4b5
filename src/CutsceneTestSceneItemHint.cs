/*
 * Shows a small panel listing the fields of the last item the player interacted with. A button
 * slides the panel between a lowered and a raised anchored position. The text fields refresh from
 * the item interaction manager's signal, which is subscribed in Start and unsubscribed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.puzzlecafe;
using FluxCore;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CutsceneTestSceneItemHint : MonoBehaviour
{
    [Inject] ItemInteractionManager _itemInteractionManager;

    [SerializeField] Text Id;
    [SerializeField] Text Name;
    [SerializeField] Text TemplateName;
    [SerializeField] Text Price;
    [SerializeField] Text AreaId;
    [SerializeField] Text Skinable;
    [SerializeField] Button Button;
    [SerializeField] ItemData ItemData;

    /// <summary>
    /// Hides Component.transform behind a RectTransform cast so that anchoredPosition can be set
    /// directly.
    /// </summary>
    new RectTransform transform;
    bool _visible;

    void Start()
    {
        transform = base.transform as RectTransform;

        transform.anchoredPosition = new Vector3(-130, 30);
        Button.onClick.AddListener(Show);
        _itemInteractionManager.interactionSignal += OnClick;
    }

    void Show()
    {
        // Alternates between y 300 when visible and y 30 when hidden, both at x -130; the panel
        // starts hidden.
        _visible = !_visible;

        if (_visible)
        {
            transform.anchoredPosition = new Vector3(-130, 300);
        }
        else
        {
            transform.anchoredPosition = new Vector3(-130, 30);
        }
    }

    void OnClick(ItemInteractionData interactionData)
    {
        ItemData = interactionData.itemRegister.mainController.GetItemData();

        // An item without data leaves the previous values on screen.
        if (ItemData != null)
        {
            Id.text = "Id:" + ItemData.id;
            Name.text = "Name:" + ItemData.name;
            TemplateName.text = "TemplateName:" + ItemData.templateName;
            Price.text = "Price:" + ItemData.price;
            AreaId.text = "AreaId:" + ItemData.areaNo;
            Skinable.text = "Skinable:" + ItemData.skinnable;
        }
    }

    void OnDestroy()
    {
        _itemInteractionManager.interactionSignal -= OnClick;
    }
}
