/*
 * Shows a reward rank as one of three assigned sprites on a single Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeliveryEventGiftIconComponent : MonoBehaviour
{
    public Sprite bronzeReward;
    public Sprite silverReward;
    public Sprite goldReward;
    public Image icon;

    public void Init(int rewardRank)
    {
        // Ranks other than 1, 2 or 3 match no case, so the icon keeps its current sprite.
        switch (rewardRank)
        {
            case 1:
                icon.sprite = bronzeReward;
                break;
            case 2:
                icon.sprite = silverReward;
                break;
            case 3:
                icon.sprite = goldReward;
                break;
        }
    }
}
