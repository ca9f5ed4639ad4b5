/*
 * Shows one food tile in the cookbook. Init fills the label, sprite and badge from a FoodInfo and
 * wires the click. Start then plays either the unlocked pose or, if PlayUnlockAnimation was called
 * first, the full unlock sequence. That sequence locks the tasks popup, centres the tile in its
 * scroll view and spawns a FoodUnlockAnimation overlay; when the overlay reports done, the tile
 * resumes its animator, tweens its scale and closes the popup. A click on an unlocked tile clears
 * its badge and passes the food to the cookbook tab.
 */
using FluxCore;
using com.calnero.localization.ui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CookbookItem : MonoBehaviour
{
    [Inject]
    FoodManager _foodManager;
    [Inject]
    BadgeManager _badgeManger;
    [SerializeField]
    Animator Animator;
    [SerializeField]
    GameObject NameArea;
    [SerializeField]
    LocalizedLabelUI LocalizedLabel;
    [SerializeField]
    Image FoodImage;
    [SerializeField]
    Button Button;
    [SerializeField]
    GameObject Badge;

    public FoodInfo Data { get; private set; }
    public bool Unlocked { get; private set; }

    ScrollRectEnsureVisible _scrollRectEnsureVisible;
    TasksPopup _tasksPopup;
    bool _playAnimationWhenReady;
    CookbookTab _cookbookTab;
    bool _started;
    string _badgeName;

    public void Init(FoodInfo data, bool isUnlocked, ScrollRectEnsureVisible scrollRectEnsureVisible, TasksPopup tasksPopup, CookbookTab cookbookTab)
    {
        Data = data;
        Unlocked = isUnlocked;
        _scrollRectEnsureVisible = scrollRectEnsureVisible;
        _tasksPopup = tasksPopup;
        _cookbookTab = cookbookTab;

        LocalizedLabel.localizationKey = Data.Name;
        // The badge key is the fixed prefix plus the food id, so id 12 gives
        // "taskpopup.cookbook.food12". OnClick clears this same key.
        _badgeName = "taskpopup.cookbook.food" + data.Id;
        Badge.gameObject.SetActive(_badgeManger.HasBadge(_badgeName));

        name = "CookbookItem " + Data.Name;

        FoodImage.sprite = _foodManager.GetSpriteOfFood(Data);
        Button.onClick.AddListener(OnClick);
    }

    private void OnEnable()
    {
        // OnEnable also runs before the first Start, so the _started flag leaves that first choice
        // to Start. Later re-enables replay the unlocked state unless an unlock sequence is
        // pending.
        if (_started && !_playAnimationWhenReady && Unlocked)
            Animator.Play("Cookbook_Item_Unlocked");
    }

    private void Start()
    {
        if (_playAnimationWhenReady)
        {
            DoPlayUnlockAnimation();
        }
        else if (Unlocked)
        {
            Animator.Play("Cookbook_Item_Unlocked");
        }

        _started = true;
    }

    private void OnClick()
    {
        // Clicks on locked tiles are ignored, and their badge stays as it is.
        if(Unlocked)
        {
            Badge.gameObject.SetActive(false);
            _badgeManger.ClearBadge(_badgeName);
            _cookbookTab.OnFoodClick(Data);
        }
    }

    public void PlayUnlockAnimation()
    {
        // This only has an effect if it is set before Start runs, because Start is the only place
        // that reads it to launch DoPlayUnlockAnimation.
        _playAnimationWhenReady = true;
    }

    public void DoPlayUnlockAnimation()
    {
        _tasksPopup.SetInteraction(false);
        Unlocked = true;
        var animator = Resources.Load<FoodUnlockAnimation>("Prefabs/FoodUnlockAnimation");

        // Speed 0 holds the tile on the first frame of its unlock clip until the overlay's
        // callback sets the speed back to 1.
        Animator.speed = 0;
        Animator.Play("Cookbook_Item_Animation");
        // Invoke finds the method by its name string, so renaming CenterOnItem stops the scroll
        // without a compile error.
        Invoke("CenterOnItem", 0.5f);

        var instance = Instantiate(animator, _tasksPopup.PopupManager.DefaultCanvas, false);
        instance.Init(Data, transform as RectTransform, _foodManager.GetSpriteOfFood(Data), () =>
        {
            Animator.speed = 1;
            transform.DOScale(Vector3.one, 2).OnComplete(() => { _tasksPopup.Close(); });
        });
    }


    [NaughtyAttributes.Button]
    public void CenterOnItem()
    {
        _scrollRectEnsureVisible.CenterOnItem(transform as RectTransform);
    }
}
