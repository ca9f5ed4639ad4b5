/*
 * Stores the group list as an asset; its inspector button rebuilds one single-member group per
 * CustomerAI under Resources/Characters, reusing groups matched by name.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class CustomerGroupCollection : ScriptableObject
{
    public List<CustomerGroup> CustomerGroups;

    [Button]
    public void PostProcess()
    {
        Debug.Log("Validating Customer Group Manager");

        CustomerAI[] customers = Resources.LoadAll<CustomerAI>("Characters");

        foreach (CustomerAI customer in customers)
        {
            var character = customer.GetComponent<Character>();
            // Because groups are matched by name, a renamed prefab gets a new group and the old
            // one stays.
            var customerGroup = CustomerGroups.Find(cg => customer.name == cg.Name);
            

            if (customerGroup == null)
            {
                customerGroup = new CustomerGroup();
                CustomerGroups.Add(customerGroup);
            }

            customerGroup.Name = customer.name;
            // Panel id times 1000, e.g. 7 gives 7000.
            customerGroup.Id = character.CharacterPanelId * 1000;

            if (character.name.Contains("Event"))
            {
                // Only ever set here, never cleared.
                customerGroup.EventOnly = true;
            }
            
            customerGroup.Customers = new List<int>();
            customerGroup.Customers.Add(character.CharacterPanelId);
        }
    }
}
