/*
 * Loads the group list from the CustomerGroups collection and answers which groups can be spawned.
 * A group qualifies when none of its members is out and, if it is event-only, a seasonal event is
 * active. Spawn and destroy notifications are passed to every group to keep those busy counts
 * current.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using UnityEngine;
using Zenject;

public sealed class CustomerGroupManager : ZenjectBaseManager<CustomerGroupManager>
{
    #region Private Fields

    [Inject] private SeasonalEventManager _seasonalEventManager;
    private const string CollectionPath = "CustomerGroups";
    private List<CustomerGroup> _customerGroups;
    private readonly List<int> _busyCharacters = new List<int>();

    #endregion

    #region Unity & MonoBehaviour Methods

    protected override IEnumerator PreloadAssets()
    {
        // The callback keeps the collection's own list object, so the groups and their busy counts
        // live in that list.
        ReadCollection<CustomerGroupCollection>(CollectionPath, c => { _customerGroups = c.CustomerGroups; });
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield break;
    }

    #endregion

    #region Public Methods

    public int GetMaxAvailableCustomerGroup()
    {
        // DefaultIfEmpty makes this 0 when no group qualifies, and CustomerManager then spawns
        // nothing.
        return _customerGroups.Where(customerGroup => customerGroup.IsAvailable())
            .Where(customerGroup => !customerGroup.EventOnly || _seasonalEventManager.IsEventActive()).Select(
                customerGroup => customerGroup.Customers.Count).DefaultIfEmpty().Max();
    }

    private List<CustomerGroup> GetAvailabeGroupsFor(int count)
    {
        // Size is an upper bound: a request for 3 also matches groups of 1 or 2.
        return _customerGroups.FindAll(customerGroup =>
            customerGroup.IsAvailable() && customerGroup.Customers.Count <= count
                                        && (!customerGroup.EventOnly || _seasonalEventManager.IsEventActive()));
    }


    public CustomerGroup GetAvailabeRandomGroupFor(int count)
    {
        return GetAvailabeGroupsFor(count).GetRandomElement();
    }

    public void OnCustomerSpawned(int characterId)
    {
        _busyCharacters.Add(characterId);
        // Every group containing the id is marked busy, so one character can block several groups.
        _customerGroups.ForEach(customerGroup => { customerGroup.OnCustomerSpawned(characterId); });
    }

    public void OnCustomerDestroyed(int characterId)
    {
        _busyCharacters.Remove(characterId);
        _customerGroups.ForEach(customerGroup => { customerGroup.OnCustomerDestroyed(characterId); });
    }

    #endregion
}
