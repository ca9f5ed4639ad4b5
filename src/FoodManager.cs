/*
 * Holds the food catalog and the foods unlocked through tasks, and draws a random unlocked food
 * using per-food weights. PreloadAssets loads the collection, which must finish before GetFood or
 * GetFoods are called; InitializeManager then subscribes to scene changes, and Dispose
 * unsubscribes. Unlocked foods keep their unlock order, which CalculateFoodWeights uses to give
 * the newest ones larger weights read from game configuration. Food sprites come from two atlases
 * loaded on first use, and the food atlas is released when the main scene is left.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using Zenject;

public sealed class FoodManager : ZenjectBaseManager<FoodManager> {
    [Inject]
    private GameConfigurationManager _gameConfigurationManager;
    [Inject]
    private BadgeManager _badgeManager;

    
    private const string FoodCollectionPath = "Foods";
    private const string FoodAtlasPath = "Atlases/FoodAtlas";
    private const string TableFoodAtlasPath = "Atlases/TableFoodAtlas";

    private            FoodInfoCollection FoodCollection;
    private            SpriteAtlas        FoodAtlas;
    private            SpriteAtlas        TableFoodAtlas;
    private            List<FoodInfo>     _taskUnlockedFoods = new List<FoodInfo>();
    
    protected override IEnumerator PreloadAssets() {
        ReadCollection<FoodInfoCollection>(FoodCollectionPath, c => FoodCollection = c);
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager() {
        SceneManager.activeSceneChanged += OnActiveSceneChanged;

        SetManagerReady();

        yield break;
    }

    public bool IsUnlocked(int foodId) {
        // Linear scan of the unlocked list.
        return _taskUnlockedFoods.Any(f => f.Id == foodId);
    }

    public void AddTaskUnlockedFood(int id, bool firstTime) {
        var food = GetFood(id);
        // No duplicate check, so adding the same id twice lists the food twice.
        _taskUnlockedFoods.Add(food);
        
        if (firstTime) {
            // A newly unlocked food gets the last-unlocked weight plus 5000, 18000 with the
            // default, until CalculateFoodWeights next runs and overwrites it.
            food.Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.LastUnlockedWeight", 13000) + 5000;
            
            _badgeManager.AddBadge("taskpopup.cookbook");
            _badgeManager.AddBadge("taskpopup.asset");
            _badgeManager.AddBadge("taskpopup.cookbook.food" + id);
        }
    }

    public void CalculateFoodWeights() {
        // Weight depends only on distance from the end of the list; with five foods and default
        // settings, index 4 gets 13000, index 3 gets 5000, index 2 gets 3000, and indexes 1 and 0
        // get 1000.
        for (int i = _taskUnlockedFoods.Count - 1; i >= 0; i--) {
            if (i == _taskUnlockedFoods.Count-1) {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.LastUnlockedWeight", 13000);
            }
            else if (i == _taskUnlockedFoods.Count-2) {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.SecondToLastPreviousUnlockedWeight", 5000);
            }
            else if (i == _taskUnlockedFoods.Count-3) {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.ThirdToLastPreviousUnlockedWeight", 3000);
            }
            else {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.DefaultUnlockedWeight", 1000);
            }
        }
    }

    public FoodInfo GetRandomUnlockedFood() {
        return _taskUnlockedFoods.GetWeightedRandom();
    }

    public FoodInfo GetFood(int id) {
        // The dictionary indexer throws KeyNotFoundException for an id missing from the
        // collection.
        return FoodCollection.FoodCacheDictionary[id];
    }

    public List<FoodInfo> GetFoods() {
        return FoodCollection.Foods;
    }

    public Sprite GetSpriteOfFood(FoodInfo foodInfo) {
        if (FoodAtlas == null) {
            // Loaded on first request, and loaded again after OnActiveSceneChanged has cleared it.
            FoodAtlas = Resources.Load<SpriteAtlas>(FoodAtlasPath);
        }

        return FoodAtlas.GetSprite(foodInfo.Thumbnail.SpriteName);
    }

    public Sprite GetTableSpriteOfFood(FoodInfo foodInfo) {
        if (TableFoodAtlas == null) {
            TableFoodAtlas = Resources.Load<SpriteAtlas>(TableFoodAtlasPath);
        }

        return TableFoodAtlas.GetSprite(foodInfo.Thumbnail.SpriteName);
    }

    public override void Dispose() {
        base.Dispose();
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    private void OnActiveSceneChanged(Scene prev, Scene next) {
        // Only the food atlas is unloaded, and only when leaving the scene named MainScene; the
        // table atlas stays loaded.
        if (prev.name == "MainScene" && FoodAtlas) {
            Resources.UnloadAsset(FoodAtlas);
            FoodAtlas = null;
        }
    }
}
