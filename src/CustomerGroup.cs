/*
 * Tracks which character ids form a group and how many of them are spawned; the group is available
 * only while that count is zero.
 */
using System.Collections.Generic;
using NaughtyAttributes;

[System.Serializable]
public class CustomerGroup
{
    public int Id;
    public string Name;
    public bool EventOnly;
    public List<int> Customers;

    /// <summary>
    /// Runtime only and not serialized; it changes once for each matching spawn or destroy call.
    /// </summary>
    [System.NonSerialized] public int BusyCharacterCount;

    public bool IsAvailable()
    {
        return BusyCharacterCount == 0;
    }
    
    public void OnCustomerSpawned(int characterId)
    {
        if (Customers.Contains(characterId))
        {
            BusyCharacterCount++;
        }
    }
    public void OnCustomerDestroyed(int characterId)
    {
        if (Customers.Contains(characterId))
        {
            BusyCharacterCount--;
        }
    }
}
