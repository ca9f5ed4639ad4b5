/*
 * Sets the move text and the four booster items, then counts the kinds of booster with a positive
 * amount and activates just one layout: the one at that count, capped at the last layout.
 */
using System.Collections.Generic;
using Match3;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows what an out-of-moves offer gives: the extra moves and each booster it adds. The layout
/// used is the one made for that many boosters (Layouts[0] for moves only).
/// </summary>
public class OutOfMovesOfferLayoutsController : MonoBehaviour
{
    [SerializeField] private List<GameObject> Layouts = new List<GameObject>();
    [SerializeField] private TextMeshProUGUI MoveAmountText;
    [SerializeField] private GameObject BombItem;
    [SerializeField] private TextMeshProUGUI BombAmountText;
    [SerializeField] private GameObject FireworkItem;
    [SerializeField] private TextMeshProUGUI FireworkAmountText;
    [SerializeField] private GameObject PlaneItem;
    [SerializeField] private TextMeshProUGUI PlaneAmountText;
    [SerializeField] private GameObject RainbowItem;
    [SerializeField] private TextMeshProUGUI RainbowAmountText;

    public void SetOffer(OutOfMovesOfferInfo offer)
    {
        if (MoveAmountText != null) MoveAmountText.text = "+" + offer.moveAmount;

        // Example: bomb 2, plane 1, the others 0 gives boosters 2, so Layouts[2] is active; all
        // four with three layouts gives Min(4, 2) = 2.
        int boosters = 0;
        boosters += SetItem(BombItem, BombAmountText, offer.bombAmount);
        boosters += SetItem(FireworkItem, FireworkAmountText, offer.fireworkAmount);
        boosters += SetItem(PlaneItem, PlaneAmountText, offer.planeAmount);
        boosters += SetItem(RainbowItem, RainbowAmountText, offer.rainbowAmount);

        for (int i = 0; i < Layouts.Count; i++)
        {
            Layouts[i].SetActive(i == Mathf.Min(boosters, Layouts.Count - 1));
        }
    }

    private static int SetItem(GameObject item, TextMeshProUGUI amountText, int amount)
    {
        if (item != null) item.SetActive(amount > 0);
        if (amountText != null) amountText.text = amount.ToString();
        // Each booster adds 1 however large its amount, and its amount text is set even when it is
        // zero and hidden.
        return amount > 0 ? 1 : 0;
    }
}
