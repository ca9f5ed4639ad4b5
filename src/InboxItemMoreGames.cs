/*
 * Inbox row that advertises another game, chosen by week number. Init picks sprites from a
 * resource atlas and a store link for the current platform. On weeks with no promotion it destroys
 * the row instead. Start wires the play button to log an action id for the chosen game and open
 * the link.
 */
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using Zenject;

public class InboxItemMoreGames : MonoBehaviour
{
    [Inject]
    LogManager _logManager;

    [SerializeField]
    Image LeftImage;
    [SerializeField]
    Image RightImage;
    [SerializeField]
    Button PlayButton;

    string _url;
    bool _isCafeland;

    public void Init(int weekNumber)
    {
        // Week 5 gives 5 % 4 == 1 and week 7 gives 3. Even weeks fall to the last branch. Negative
        // odd weeks also fall there, because C# keeps the sign of the dividend (-3 % 4 is -3).
        if(weekNumber % 4 == 1) /** Cafeland */
        {
            _isCafeland = true;
            var atlas = Resources.Load<SpriteAtlas>("Atlases/CafelandAtlas");
            LeftImage.sprite = atlas.GetSprite("UI_inbox_image_cafeland_left");
            RightImage.sprite = atlas.GetSprite("UI_inbox_image_cafeland_right");
            // Android gets the Google Play link; every other platform gets the App Store link.
            _url = Application.platform == RuntimePlatform.Android ? "https://play.google.com/store/apps/details?id=com.calnero.mobile.cafeland" : "https://itunes.apple.com/us/app/cafeland-world-kitchen/id1147665432";
        }
        else if (weekNumber % 4 == 3) /** Cooking Tale*/
        {
            _isCafeland = false;
            var atlas = Resources.Load<SpriteAtlas>("Atlases/CookingTaleAtlas");
            LeftImage.sprite = atlas.GetSprite("UI_inbox_image_cookingTale_left");
            RightImage.sprite = atlas.GetSprite("UI_inbox_image_cookingTale_right");
            _url = Application.platform == RuntimePlatform.Android ? "https://play.google.com/store/apps/details?id=air.com.calnero.mobile.cookingtale" : "https://itunes.apple.com/us/app/cooking-tale-food-games/id1069899666";
        }
        else/** Nothing */
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        PlayButton.onClick.AddListener(() =>
        {
            // The logged id is picked by the flag set in Init.
            _logManager.logAction(_isCafeland ? 200231 : 200232);
            Application.OpenURL(_url);
        });
    }
}
