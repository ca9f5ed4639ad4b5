/*
 * Runs the customer spawning loop. After StartWorking it seats an initial batch, then checks every
 * five seconds and spawns a random available group once a spawn period has passed since the last
 * spawn. Each spawn size is capped by a soft customer maximum, the largest group the seating
 * manager can fit and the largest available group. Spawned characters are tracked here and
 * reported to the group manager, and DestroyCustomer reverses both. Cutscenes, skin selection and
 * scene changes pause the loop through Pause and Resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Zenject;
using Random = UnityEngine.Random;

public class CustomerManager : MonoBehaviour
{
    #region Private Fields

    [Inject] private CharacterManager characterManager;
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private SignalBus _signalBus;
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private SeatingManager _seatingManager;
    [Inject] private CustomerGroupManager _customerGroupManager;
    [Inject] private CharacterInfoManager _characterInfoManager;

    /// <summary>
    /// Characters spawned here and not yet passed to DestroyCustomer; its count drives the soft
    /// limit and the spawn period.
    /// </summary>
    private List<Character> _activeCustomers = new List<Character>();
    private List<MapLocatorGroupComponent> _spawnPoints = new List<MapLocatorGroupComponent>();
    private CustomerSpawnParameters _parameters;
    
    /// <summary>
    /// Appended to template names so each created character name differs, because DestroyCustomer
    /// passes that name back to the character manager.
    /// </summary>
    private int _index;
    private bool _started;
    private bool _paused;

    /// <summary>
    /// While false, GetSpawnPeriod rerolls the period on every call; a spawn sets it true to freeze
    /// the current value, and Pause and Resume clear it.
    /// </summary>
    private bool _spawnPeriodValid;
    private float _lastSpawnTime;
    private float _spawnPeriod;
    
    #endregion

    #region Unity & MonoBehaviour Methods
    
    private IEnumerator Start()
    {
        // Spawn parameters depend on the active episode number, so they wait for the quest
        // manager.
        yield return new WaitUntil(() => _extendedQuestManager.IsReady());
        _parameters = new CustomerSpawnParameters(
            4,
            _extendedQuestManager.ActiveEpisodeNo,
            30,
            40,
            25,
            35,
            120);
        _signalBus.Subscribe<CutsceneSignal>(OnCutscene);
        _signalBus.Subscribe<SkinSelectionSignal>(OnSkinSelection);

        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    #endregion

    #region Public Methods

    public void StartWorking()
    {
        _spawnPoints = _locatorLoader.GetLocatorGroupList(1, LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators);
        CreateInitialSittingCustomers();
        StartCoroutine(SpawnSequencer());

        // The timer is set after the initial batch, so the loop waits a full period before its
        // first regular spawn.
        _lastSpawnTime = Time.timeSinceLevelLoad;
        _started = true;
    }

    private void CreateInitialSittingCustomers()
    {
        // Both bounds come from the same episode lookup, and Unity's integer Range returns the
        // bound when the two are equal, so this is that episode's count.
        var customerCount = Random.Range(_parameters.InitialSittingCustomerMin, _parameters.InitialSittingCustomerMax);
        while (customerCount > 0)
        {
            // Passing the remaining count caps the limit, e.g. 3 left with chairs for 4 gives 3.
            int possibleCustomerCount = CalculateCustomerLimit(customerCount, true);
            if (possibleCustomerCount > 0)
            {
                // Int Random.Range excludes the max, so one is added to let the largest possible group
                // be asked for; with a limit of 1 it always asks for 1.
                var customerGroup = _customerGroupManager.GetAvailabeRandomGroupFor(Random.Range(1, possibleCustomerCount + 1))
                    ?? _customerGroupManager.GetAvailabeRandomGroupFor(possibleCustomerCount);
                // The limit never exceeds the remaining count, so the loop ends exactly at zero or
                // when no group fits.
                customerCount -= customerGroup.Customers.Count;
                SpawnCustomerGroup(customerGroup, true);
                continue;
            }

            break;
        }
    }

    public void ForceSpawnCustomerGroup(bool isSitting)
    {
        // Skips the soft limit, so a forced spawn can exceed MaxCustomer but still needs chairs
        // and an available group.
        int customerLimit = CalculateCustomerLimit(additionalLimit:Int32.MaxValue, useSoftLimit:false);
        if (customerLimit > 0)
        {
            var customerGroup =_customerGroupManager.GetAvailabeRandomGroupFor(customerLimit);
            SpawnCustomerGroup(customerGroup, isSitting);
            _lastSpawnTime = Time.timeSinceLevelLoad;
            _spawnPeriodValid = true;
        }
        else
        {
            Debug.Log("Cannot force spawn customer limit is zero.");
        }
    }

    #endregion

    #region Private Methods

    private IEnumerator SpawnSequencer()
    {
        while (true)
        {
            // The check runs every five seconds, so a spawn can land up to five seconds after the
            // period ends.
            if (!_paused && Time.timeSinceLevelLoad > _lastSpawnTime + GetSpawnPeriod())
            {
                var customerLimit = CalculateCustomerLimit();
                // A zero limit leaves the timer untouched, so the next check tries again.
                if (customerLimit > 0)
                {
                    var customerGroup = _customerGroupManager.GetAvailabeRandomGroupFor(customerLimit);
                    SpawnCustomerGroup(customerGroup);
                    _lastSpawnTime = Time.timeSinceLevelLoad;
                    _spawnPeriodValid = true;
                }
            }
            
            yield return new WaitForSeconds(5f);
        }
    }

    public int CalculateCustomerLimit(int additionalLimit = Int32.MaxValue, bool useSoftLimit = true)
    {
        // Remaining room under MaxCustomer, e.g. 4 with 3 active gives 1; after a forced spawn
        // this can drop below zero.
        var softLimit = useSoftLimit ? _parameters.MaxCustomer - _activeCustomers.Count : Int32.MaxValue;
        var maxSuitableChairCount = _seatingManager.GetMaxSuitableChairCountForGroups();
        var availableCustomerGroupMaxSize = _customerGroupManager.GetMaxAvailableCustomerGroup();
        // Smallest of the four caps: soft 3, chairs 2, groups 3 gives 2.
        var customerUpperLimit = Mathf.Min(softLimit, maxSuitableChairCount, availableCustomerGroupMaxSize, additionalLimit);
        return customerUpperLimit;
    }

    public void Pause()
    {
        Debug.Log($"CustomerManager Pause.");
        // The timer restarts at the pause and Resume leaves it alone, so after a pause longer than
        // the period the next spawn comes at the first check after resuming.
        _spawnPeriodValid = false;
        _lastSpawnTime = Time.timeSinceLevelLoad;
        _paused = true;
    }

    public void Resume()
    {
        Debug.Log($"CustomerManager Resume.");
        // Clearing the flag rerolls the period from the current customer count.
        _spawnPeriodValid = false;
        _paused = false;
    }

    public bool IsPaused()
    {
        return _paused;
    }

    private void OnCutscene(CutsceneSignal cutsceneSignal)
    {
        if (cutsceneSignal.IsStarted)
        {
            Pause();
        }
        else
        {
            Resume();
        }
    }

    private void OnSkinSelection(SkinSelectionSignal skinSelectionSignal)
    {
        // Ignored during a cutscene, so skin selection cannot resume spawning that the cutscene
        // paused.
        if (!skinSelectionSignal.IsCutscenePlaying)
        {
            if (skinSelectionSignal.IsInSelectionMode)
            {
                Pause();
            }
            else
            {
                Resume();
            }
        }
    }

    private void OnActiveSceneChanged(Scene arg0, Scene arg1)
    {
        // Only pauses once working; nothing here resumes it.
        if (_started && !_paused)
        {
            Pause();
        }
    }

    private void SpawnCustomerGroup(CustomerGroup customerGroup, bool isSitting = false)
    {
        // One table fits the whole group, and all its members share one sit duration.
        var table = _seatingManager.GetSuitableTableFor(customerGroup.Customers.Count);
        table.SetSitDuration(GenerateSitDuration());
        // Members are parented under one object per group, so DestroyCustomer can remove it along
        // with the last member.
        var characterGroup = new GameObject("CustomerGroup" + customerGroup.Id);
        foreach (var characterPanelId in customerGroup.Customers)
        {
            var character = SpawnCustomer(characterPanelId, isSitting, table);
            character.transform.parent = characterGroup.transform;
        }
        Debug.Log($"CustomerManager spawned {customerGroup} customer for table {table}");
    }


    private Character SpawnCustomer(int characterId, bool isSitting, Table table)
    {
        var characterInfo = _characterInfoManager.GetCharacterById(characterId.ToString());
        var characterAiName = characterInfo.TemplateName;
        var character = characterManager.CreateCharacter(characterAiName + _index, characterAiName);
        // Position and rotation come from the first child of a random spawn locator group.
        var loc = _spawnPoints.GetRandomElement().transform.GetChild(0).transform;
        character.SetPosition(loc.position, loc.eulerAngles);
        _activeCustomers.Add(character);
        _index++;

        character.GetComponent<CustomerAI>().Init(isSitting, table);
        // Marks every group holding this id busy until DestroyCustomer reports it.
        _customerGroupManager.OnCustomerSpawned(characterId);

        return character;
    }

    public float GetSpawnPeriod()
    {
        if (!_spawnPeriodValid)
        {
            // The period grows with the crowd: 2 customers times a multiplier of 30 gives 60
            // seconds, which is within bounds and kept.
            _spawnPeriod = _activeCustomers.Count *
                           Random.Range(_parameters.SpawnMultiplierMin, _parameters.SpawnMultiplierMax);
            if (_spawnPeriod > _parameters.SpawnPeriodMax)
            {
                    // With the defaults the salt is -20, so this picks an integer from 100 to 119.
                    _spawnPeriod = Random.Range(
                    _parameters.SpawnPeriodMax + _parameters.SpawnPeriodMaxSalt,
                    _parameters.SpawnPeriodMax);
            } else if (_spawnPeriod < _parameters.SpawnPeriodMin)
            {
                // Picks an integer from 10 to 19, as happens when no customers are active.
                _spawnPeriod = Random.Range(_parameters.SpawnPeriodMin,
                    _parameters.SpawnPeriodMinSalt + _parameters.SpawnPeriodMin);
            }
        }
        return _spawnPeriod;
    }


    public float GenerateSitDuration()
    {
        // Integer range, so 30 and 40 give 30 to 39.
        var sitDuration = Random.Range(_parameters.SitDurationMin, _parameters.SitDurationMax);
        return sitDuration;
    }


    public void DestroyCustomer(Character character)
    {
        _activeCustomers.Remove(character);
        _customerGroupManager.OnCustomerDestroyed(character.CharacterPanelId);
        characterManager.DestroyCharacter(character.name);

        // If group is gone destroy parent as well
        if (character.transform.parent.childCount == 1)
            Destroy(character.transform.parent.gameObject);
    }

    #endregion

    #region Debug Methods

    [Button]
    void ResetLastSpawnTime()
    {
        // Zero makes the next five-second check spawn if the period has passed since the level
        // loaded.
        _lastSpawnTime = 0;
    }
    #endregion


    private void OnDestroy()
    {
        _signalBus.TryUnsubscribe<CutsceneSignal>(OnCutscene);
        _signalBus.TryUnsubscribe<SkinSelectionSignal>(OnSkinSelection);
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    [Button("Force Spawn")]
    public void DebugForceSpawnCustomerGroup()
    {
        ForceSpawnCustomerGroup(false);
    }

    [Button("Force Spawn Sitting")]
    public void DebugForceSpawnSittingCustomerGroup()
    {
        ForceSpawnCustomerGroup(true);
    }

    [Button("Destroy All Customers")]
    public void DebugDestroyAllCustomers()
    {
        Debug.Log("This command may corrupt inner states of seating system.");
        // Walks backwards because DestroyCustomer removes each entry from the list being iterated.
        for (int i = _activeCustomers.Count - 1; i >= 0; i--)
        {
            DestroyCustomer(_activeCustomers[i]);
        }
    }
}
