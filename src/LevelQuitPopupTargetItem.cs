/*
 * Renders one target's progress in the quit popup: a complete or incomplete icon and a
 * current/goal count whose current value is green when met and red otherwise.
 */
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelQuitPopupTargetItem : MonoBehaviour
{
    #region RegularVariables

    public Image completeIcon;
    public Image notCompleteIcon;

    public TextMeshProUGUI remainingGoal;

    public TargetItemViewUI targetView;
    
    private static readonly string failColor = "#D31111FF";
    private static readonly string successColor = "#289310FF";
    
    #endregion
    
    public void Init(TargetModel target)
    {   
        targetView.SetDropType(target);
       
        completeIcon.gameObject.SetActive(target.current >= target.goal);
        notCompleteIcon.gameObject.SetActive(target.current < target.goal);
        if (target.current >= target.goal) {
            remainingGoal.text = "<color=" + successColor + ">" + target.current + "</color>" + "/" + target.goal;
        }
        else {
            // In this branch current is below goal, so the ternary always yields current; for
            // example 3 of 5 shows a red 3 followed by /5.
            remainingGoal.text = "<color=" + failColor + ">" + (target.current > target.goal ? target.goal : target.current) + "</color>" + "/" + target.goal;
        }
    }

    private void Update()
    {
        // Resets z to 0 every frame, overriding any depth the instantiation or parent layout gave
        // it.
        transform.position =new Vector3(transform.position.x, transform.position.y, 0.00f);
    }

}
