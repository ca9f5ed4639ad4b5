/*
 * Counts the customers seated at a table and times the seating from the first arrival; it also
 * answers chair queries over the ChairGroup's locator groups. Those queries count only groups that
 * are active in the hierarchy.
 */
using System.Linq;
using UnityEngine;

public class Table : MonoBehaviour
{
    [SerializeField] public ChairGroup ChairGroup;
    
    private float _sitDuration = 0f;
    private float _sitTime;
    private int _customerCount;

    public void OnSit()
    {
        // The timer starts only on the 0-to-1 transition, so later arrivals don't extend the stay.
        if (_customerCount == 0)
        {
            _sitTime = Time.timeSinceLevelLoad;
        }
        _customerCount++;
    }

    public void OnStand()
    {
        _customerCount--;

        if (_customerCount == 0)
        {
            // -1 marks an empty table.
            _sitTime = -1;
        }
    }

    public void SetSitDuration(float sitDuration)
    {
        _sitDuration = sitDuration;
    }

    /// <summary>
    /// True when any active group is reserved, even if other chairs are free.
    /// </summary>
    public bool IsReserved()
    {
        return ChairGroup.LocatorGroups.Any(locatorGroup => locatorGroup.IsReserved() && locatorGroup.gameObject.activeInHierarchy);
    }

    public int GetSuitableChairCount()
    {
        return ChairGroup.LocatorGroups.Where(c => !c.IsReserved() && c.gameObject.activeInHierarchy).Count();
    }

    public MapLocatorGroupComponent GetSuitableLocator()
    {
        return ChairGroup.LocatorGroups.FindAll(c => !c.IsReserved() && c.gameObject.activeInHierarchy).GetRandomElement();
    }

    public bool CanStand()
    {
        // The test is strict. For example, with a first sit at 10 s and a duration of 5, the
        // result is false at 15 s and true at 15.5 s.
        if ((Time.timeSinceLevelLoad - _sitTime) > _sitDuration)
        {
            return true;
        }
        return false;
    }
}
