/*
 * Editor panel that refreshes local JSON copies of data collections under
 * persistentDataPath/collections. PrepareAssets clears the old JSON files and writes every asset
 * from the "collections" asset bundle as JSON. UpdateAssets requests raw data for each AssetTypes
 * key from the content helper and writes each response to a file named after that key. Both
 * responses and failures advance the shared counters that drive the progress slider. Start
 * disables the toggle and the update button; the button is enabled again only once every request
 * has answered.
 */
using System;
using com.calnero.quests;
using Calnero.AssetBundles.ConditionalLoader;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace CutseneEditor
{
    public class CSEUpdatePanelAssets : MonoBehaviour
    {
        [Inject] private AssetBundleManager _assetBundleManager;

        /// <summary>
        /// Each key is both the request path and the file name. A hyphen becomes a slash in the
        /// path only, so "Translation-en" requests /data/Translation/en and writes
        /// translation-en.json.
        /// </summary>
        private static readonly Dictionary<string, Type> AssetTypes = new Dictionary<string, Type>
        {
            {"Dialogues", typeof(DialogCollection)},
            {"Items", typeof(ItemDataCollection)},
            {"Areas", typeof(AreaDataCollection)},
            {"Episodes", typeof(EpisodeDataCollection)},
            {"Foods", typeof(FoodInfoCollection)},
            {"Characters", typeof(CharacterInfoCollection)},
            {"Skins", typeof(SkinSetCollection)},
            {"SkinGroups", typeof(SkinGroupCollection)},
            {"Settings", typeof(GameConfigurationCollection)},
            {"StoryTasks", typeof(StoryTaskCollection)},
            {"StoryQuests", typeof(StoryQuestCollection)},
            {"CustomerGroups", typeof(CustomerGroupCollection)},
            {"Cutscenes", typeof(CutsceneDataCollection)},
            {"Idles", typeof(IdleCollection)},
            {"SpeechBubbles", typeof(SpeechBalloonCollection)},

            {"Newspapers", typeof(NewspaperCollection)},
            {"RewardPacks", typeof(RewardPackCollection)},

            {"TaskTypes", typeof(com.calnero.core.objective.TaskTypeCollection)},
            {"Quests", typeof(QuestCollection)},
            {"QuestTypes", typeof(com.calnero.core.objective.ObjectiveTypeCollection)},

            {"Translation-en", typeof(com.calnero.localization.Translation)},
        };

        [SerializeField] protected Toggle DynamicLoadToggle;
        [SerializeField] protected Button UpdateAssetsButton;
        [SerializeField] protected Slider UpdatingSlider;

        private readonly BaseContentHelper ContentHelper = new BaseContentHelper();

        /// <summary>
        /// Shared between UpdateAssets and its response callbacks; both are reset to zero at the
        /// start of each update.
        /// </summary>
        private int _totalRequest;
        private int _completedRequest;

        private void Start()
        {
            DynamicLoadToggle.isOn = false;
            DynamicLoadToggle.interactable = false;
            UpdateAssetsButton.interactable = false;
        }

        private void PrepareAssets()
        {
            var collectionDirectory = Application.persistentDataPath + "/collections/";

            if (Directory.Exists(collectionDirectory))
            {
                // Only .json files are deleted, so stale collections don't remain; other files in
                // the folder are kept.
                Directory.GetFiles(collectionDirectory, "*.json").ForEach(File.Delete);
            }

            Directory.CreateDirectory(collectionDirectory);

            _assetBundleManager.GetAssetBundle("collections", (bundle) =>
            {
                var allAssetNames = bundle.GetAllAssetNames();

                foreach (var assetName in allAssetNames)
                {
                    var asset = bundle.LoadAsset(assetName);
                    var text = JsonUtility.ToJson(asset);

                    // The file is named after the asset name without its folder or extension; for
                    // example, ".../items.asset" becomes items.json.
                    var assetPath = collectionDirectory + Path.GetFileNameWithoutExtension(assetName) + ".json";

                    File.WriteAllText(assetPath, text);
                }
            });
        }

        private void UpdateAssets()
        {
            var collectionDirectory = Application.persistentDataPath + "/collections/";

            _totalRequest = 0;
            _completedRequest = 0;

            foreach (var assetType in AssetTypes)
            {
                _totalRequest++;

                var screenName = assetType.Key.Replace("-", "/");

                ContentHelper.GetRaw($"/data/{screenName}", data =>
                {
                    _completedRequest++;
                    // Lower-cased key, so "StoryTasks" is written as storytasks.json.
                    var assetPath = collectionDirectory + assetType.Key.ToLowerInvariant() + ".json";

                    File.WriteAllText(assetPath, data);

                    Debug.Log("Asset updated -> " + assetType.Key);

                    UpdateSliderProgress();
                }, d =>
                {
                    // A failure also counts as completed so the progress can still reach full. The
                    // fill turns red, and nothing here resets that colour.
                    _completedRequest++;

                    Debug.Log("Error at file -> " + assetType.Key);

                    UpdatingSlider.fillRect.GetComponent<Image>().color = Color.red;

                    UpdateSliderProgress();
                });
            }
        }

        private void UpdateSliderProgress()
        {
            // With the 21 keys, seven answers give 7/21 ≈ 0.33. At 21/21 the slider hides and the
            // update button becomes interactable.
            UpdatingSlider.value = (float) _completedRequest / (float) _totalRequest;

            var isSliderActive = _totalRequest != _completedRequest;

            UpdatingSlider.gameObject.SetActive(isSliderActive);

            UpdateAssetsButton.interactable = !isSliderActive;
        }
    }
}
