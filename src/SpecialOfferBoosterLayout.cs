/*
 * Shows one to four offer rewards, using a dedicated single item for one reward and the item array
 * for two to four. Init checks and stores the list, and Start, which runs afterwards, activates
 * and fills the matching items while hiding the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialOfferBoosterLayout : MonoBehaviour
{
    [SerializeField]
    private SpecialOfferItem[] SpecialOfferItems;

    [SerializeField]
    private SpecialOfferItem SingleSpecialOfferItem;

    private List<com.calnero.managers.exchangeManager.ExchangeData> _rewards = new List<com.calnero.managers.exchangeManager.ExchangeData>();

    public void Init(List<com.calnero.managers.exchangeManager.ExchangeData> rewards)
    {
        _rewards = rewards;

        // Null, empty, or more than four rewards throw ArgumentException back to the caller.
        if(_rewards == null || _rewards.Count == 0 || _rewards.Count > 4)
        {
            throw new ArgumentException();
        }
    }

    private void Start()
    {
        // If Init never ran, the list stays empty and neither branch runs, so no item's visibility
        // is changed.
        if (_rewards.Count == 1)
        {
            SingleSpecialOfferItem.gameObject.SetActive(true);
            SingleSpecialOfferItem.SetData(_rewards[0]);

            for (int i = 0; i < SpecialOfferItems.Length; i++)
            {
                SpecialOfferItems[i].gameObject.SetActive(false);
            }
        }
        else if (_rewards.Count > 1 && _rewards.Count <= 4)
        {
            SingleSpecialOfferItem.gameObject.SetActive(false);

            for (int i = 0; i < SpecialOfferItems.Length; i++)
            {
                // Slots past the reward count are hidden. For example, 3 rewards with 4 items fill
                // the first three and hide the fourth. Rewards beyond the array length are not
                // shown.
                if (i < _rewards.Count)
                {
                    SpecialOfferItems[i].SetData(_rewards[i]);
                    SpecialOfferItems[i].gameObject.SetActive(true);
                }
                else
                {
                    SpecialOfferItems[i].gameObject.SetActive(false);
                }

            }
        }
    }
}
