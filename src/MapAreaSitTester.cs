/*
 * Debug helper that sorts the children of its Items object into a messy group, three nice variants
 * and an others group by their Sit locators. Inspector toggles then show each group and seat
 * characters, picked from templates, on it. Awake gathers the template characters, and Start
 * activates the hierarchy and builds the group lists. Update reapplies visibility and seating only
 * when the toggles change.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapAreaSitTester : MonoBehaviour
{
    /// <summary>
    /// Update packs these toggles into a bitmask each frame, so flipping any one of them reapplies
    /// all groups.
    /// </summary>
    public bool Messy = false;
    public bool NiceA = false;
    public bool NiceB = false;
    public bool NiceC = false;
    public bool Others = false;

    /// <summary>
    /// Awake appends the characters it finds to whatever the inspector already holds, and Update
    /// instantiates copies of these entries.
    /// </summary>
    public List<Character> CharacterPrefabs = new List<Character>();

    public List<GameObject> messyList = new List<GameObject>();
    public List<GameObject> niceA = new List<GameObject>();
    public List<GameObject> niceB = new List<GameObject>();
    public List<GameObject> niceC = new List<GameObject>();
    /// <summary>
    /// Items with no Sit locator, hidden at the end of Start.
    /// </summary>
    private List<GameObject> othersList = new List<GameObject>();

    public List<ItemSitMapLocator> messySits = new List<ItemSitMapLocator>();
    public List<ItemSitMapLocator> niceASits = new List<ItemSitMapLocator>();
    public List<ItemSitMapLocator> niceBSits = new List<ItemSitMapLocator>();
    public List<ItemSitMapLocator> niceCSits = new List<ItemSitMapLocator>();

    /// <summary>
    /// Last applied toggle mask; -1 matches no mask in the 0 to 31 range, so the first Update
    /// always applies the toggles.
    /// </summary>
    private int _dirty = -1;

    void Awake()
    {
        // Passing false skips inactive characters, so only enabled test characters become
        // templates.
        Character[] characters = GameObject.Find("TestCharacters").GetComponentsInChildren<Character>(false);
        CharacterPrefabs.AddRange(characters);
    }

    void Start()
    {
        // Everything is activated first because the GetComponentsInChildren calls below skip
        // inactive objects by default and would miss locators under hidden parts.
        SetActiveAllChildren(this.transform, true);

        Transform itemsTransform = this.transform.Find("Items");
        foreach (Transform itemTransform in itemsTransform)
        {
            ItemSitMapLocator[] locators = itemTransform.GetComponentsInChildren<ItemSitMapLocator>();

            List<ItemSitMapLocator> childItems = new List<ItemSitMapLocator>(locators).FindAll(i => i.name == "Sit");
            // Items are classified by their Sit count: none goes to others, exactly one makes the
            // whole item messy, and two or more splits it into Skin variants and a Base.
            if (childItems.Count == 0)
            {
                othersList.Add(itemTransform.gameObject);
            }
            else if (childItems.Count == 1)
            {
                messyList.Add(itemTransform.gameObject);
                messySits.AddRange(new List<ItemSitMapLocator>(itemTransform.GetComponentsInChildren<ItemSitMapLocator>()).FindAll(i => i.name == "Sit"));
            }
            else
            {
                // Children 0, 1 and 2 of Visual/Skin become variants A, B and C, each contributing
                // its own Sit locators.
                Transform skinTransform = itemTransform.transform.Find("Visual").Find("Skin");
                if (skinTransform)
                {
                    niceA.Add(skinTransform.GetChild(0).gameObject);
                    niceASits.AddRange(new List<ItemSitMapLocator>(skinTransform.GetChild(0).GetComponentsInChildren<ItemSitMapLocator>()).FindAll(i => i.name == "Sit"));
                    niceB.Add(skinTransform.GetChild(1).gameObject);
                    niceBSits.AddRange(new List<ItemSitMapLocator>(skinTransform.GetChild(1).GetComponentsInChildren<ItemSitMapLocator>()).FindAll(i => i.name == "Sit"));
                    niceC.Add(skinTransform.GetChild(2).gameObject);
                    niceCSits.AddRange(new List<ItemSitMapLocator>(skinTransform.GetChild(2).GetComponentsInChildren<ItemSitMapLocator>()).FindAll(i => i.name == "Sit"));
                }
                // The Base part of a multi-seat item counts as messy, alongside single-seat items.
                Transform baseTransform = itemTransform.transform.Find("Visual").Find("Base");
                if (baseTransform)
                {
                    messyList.Add(baseTransform.gameObject);
                    messySits.AddRange(new List<ItemSitMapLocator>(baseTransform.GetComponentsInChildren<ItemSitMapLocator>()).FindAll(i => i.name == "Sit"));
                }
            }
        }

        othersList.ForEach(i => i.gameObject.SetActive(false));
    }

    private void Update()
    {
        // Each toggle gets its own bit, e.g. Messy and NiceB give 1 + 4 = 5, so any single change
        // alters the mask.
        int dirty = (Messy ? 1 : 0) + (NiceA ? 2 : 0) + (NiceB ? 4 : 0) + (NiceC ? 8 : 0) + (Others ? 16 : 0);
        if (dirty != _dirty)
        {
            messyList.ForEach(i => i.gameObject.SetActive(Messy));
            niceA.ForEach(i => i.gameObject.SetActive(NiceA));
            niceB.ForEach(i => i.gameObject.SetActive(NiceB));
            niceC.ForEach(i => i.gameObject.SetActive(NiceC));
            othersList.ForEach(i => i.gameObject.SetActive(Others));

            // Every enabled group is reseated on any change, even a change to an unrelated toggle
            // such as Others.
            if (Messy)
            {
                foreach (ItemSitMapLocator sit in messySits)
                {
                    // Characters placed on this seat by an earlier pass are destroyed before a new
                    // one is spawned.
                    new List<Character>(sit.GetComponentsInChildren<Character>()).ForEach(c => Destroy(c.gameObject));

                    Character character = Instantiate(CharacterPrefabs.GetRandomElement());
                    // Parenting the character to the seat is what lets the destroy step above find
                    // and remove it on the next reseat.
                    character.transform.parent = sit.transform;
                    character.Sit(sit.transform.position, sit.transform.rotation.eulerAngles, "Sit", null);
                }
            }
            // NiceA, NiceB and NiceC seats are refilled the same way as the messy seats.
            if (NiceA)
            {
                foreach (ItemSitMapLocator sit in niceASits)
                {
                    new List<Character>(sit.GetComponentsInChildren<Character>()).ForEach(c => Destroy(c.gameObject));

                    Character character = Instantiate(CharacterPrefabs.GetRandomElement());
                    character.transform.parent = sit.transform;
                    character.Sit(sit.transform.position, sit.transform.rotation.eulerAngles, "Sit", null);
                }
            }
            if (NiceB)
            {
                foreach (ItemSitMapLocator sit in niceBSits)
                {
                    new List<Character>(sit.GetComponentsInChildren<Character>()).ForEach(c => Destroy(c.gameObject));

                    Character character = Instantiate(CharacterPrefabs.GetRandomElement());
                    character.transform.parent = sit.transform;
                    character.Sit(sit.transform.position, sit.transform.rotation.eulerAngles, "Sit", null);
                }
            }
            if (NiceC)
            {
                foreach (ItemSitMapLocator sit in niceCSits)
                {
                    new List<Character>(sit.GetComponentsInChildren<Character>()).ForEach(c => Destroy(c.gameObject));

                    Character character = Instantiate(CharacterPrefabs.GetRandomElement());
                    character.transform.parent = sit.transform;
                    character.Sit(sit.transform.position, sit.transform.rotation.eulerAngles, "Sit", null);
                }
            }

            // The mask is stored only after applying, so this work runs once per toggle change.
            _dirty = dirty;
        }
    }

    /// <summary>
    /// Recurses depth-first, setting every descendant rather than just the direct children.
    /// </summary>
    private void SetActiveAllChildren(Transform transform, bool value)
    {
        for(int i = 0; i<transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(value);
            SetActiveAllChildren(transform.GetChild(i), value);
        }
    }
}
