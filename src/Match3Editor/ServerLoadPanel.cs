/*
 * A panel for finding, loading and saving levels on a server through LevelApiRequester. The form
 * fields serve as the search filter for List and Load and as the metadata for Save and UpdateSave;
 * clicking a listed row copies its values into the form. Each request first calls FreezeUI, which
 * shows a wait overlay and starts a timeout. While the panel is open the shortcut manager and
 * tools are off, and Close turns them back on.
 */
using Match3;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class ServerLoadPanel : MonoBehaviour
    {
        [SerializeField] ServerLevelItem ServerLevelItemPrefab;
        [SerializeField] RectTransform ContentParent;

        [SerializeField] Button ClearButton;
        [SerializeField] Button ListButton;
        [SerializeField] Button LoadButton;
        [SerializeField] Button SaveButton;
        [SerializeField] Button CancelButton;
        [SerializeField] Button DeleteButton;

        [SerializeField] InputField LevelNo;
        [SerializeField] InputField LevelType;
        [SerializeField] InputField LevelGroup;
        [SerializeField] InputField LevelOwner;
        [SerializeField] Dropdown LevelDifficultyDropdown;

        List<ServerLevelItem> _serverLevelItems = new List<ServerLevelItem>();

        LevelApiRequester _requester = new LevelApiRequester();
        
        /// <summary>
        /// The Save button gets its listener from Init, not here.
        /// </summary>
        void Start()
        {
            ClearButton.onClick.AddListener(ClearInputs);
            ListButton.onClick.AddListener(List);
            LoadButton.onClick.AddListener(Load);
            CancelButton.onClick.AddListener(Close);

            ServiceLocator.Instance.ShortcutManager.enabled = false;
            ServiceLocator.Instance.ToolManager.TurnOff();
        }

        /// <summary>
        /// The lambda captures this level, so SaveOrUpdate later sees its id. Listeners are cleared
        /// first so Save does not also fire for an older level.
        /// </summary>
        public void Init(Level level)
        {
            SetInputFields(level);

            SaveButton.onClick.RemoveAllListeners();
            SaveButton.onClick.AddListener(() => SaveOrUpdate(level));
        }

        void SetInputFields(Level level)
        {
            LevelNo.text = string.Empty + level.levelNo;
            LevelType.text = level.type;
            LevelGroup.text = level.group;
            LevelOwner.text = level.owner;
            SetLevelDifficultyDropdown(level.difficulty);
        }

        public void Init()
        {
            // Existing listeners are removed first, so a Save handler bound earlier by Init(Level)
            // does not stay active.
            SaveButton.onClick.RemoveAllListeners();
            SaveButton.onClick.AddListener(() => Debug.Log("No level to save."));
            ServiceLocator.Instance.ShortcutManager.enabled = false;
            ServiceLocator.Instance.ToolManager.TurnOff();
        }

        public void OnClickItem(ServerLevelItem serverLevelItem)
        {
            // Every row is reset to the base colour before the clicked one turns cyan, so only one
            // row stays highlighted.
            _serverLevelItems.ForEach(i => i.Text.color = new Color(0.196f, 0.196f, 0.196f));
            serverLevelItem.Text.color = Color.cyan;

            LevelNo.text = string.Empty + serverLevelItem.Data.levelNo;
            LevelType.text = serverLevelItem.Data.type;
            LevelGroup.text = serverLevelItem.Data.group;
            LevelOwner.text = serverLevelItem.Data.owner;
            SetLevelDifficultyDropdown(serverLevelItem.Data.difficulty);
        }

        void List()
        {
            FreezeUI();

            _serverLevelItems.ForEach(i => Destroy(i.gameObject));
            _serverLevelItems.Clear();

            // List passes an empty difficulty filter, while Load passes the dropdown's choice. Old
            // rows are destroyed before the request, so earlier results do not mix with new ones.
            _requester.Read(LevelNo.text, LevelType.text, LevelGroup.text, LevelOwner.text, string.Empty, (List<Level> dataList) =>
            {
                foreach (var item in dataList)
                {
                    var newItem = Instantiate(ServerLevelItemPrefab, ContentParent, false);
                    newItem.Init(item, this);

                    _serverLevelItems.Add(newItem);
                }

                UnfreezeUI();
            });
        }

        void Load()
        {
            FreezeUI();

            _requester.Read(LevelNo.text, LevelType.text, LevelGroup.text, LevelOwner.text, GetSelectedLevelDifficulty(), (List<Level> dataList) =>
            {
                if(dataList.Count > 0)
                {
                    // When several levels match the filter, only the first is opened.
                    ServiceLocator.Instance.EditorLevelManager.New(dataList[0], true);
                }
                else
                {
                    UnfreezeUI();
                    Debug.Log(LevelNo.text + " not found.");
                    ServiceLocator.Instance.PromtOverlay.SetOk().Show(LevelNo.text + " not found.", 1);
                }
            });
        }

        public void SaveOrUpdate(Level level)
        {
            // A positive id means the level already exists on the server, so the prompt offers
            // updating it, creating a new one, or cancelling. Otherwise the level is created.
            if(level.id > 0)
            {
                ServiceLocator.Instance.PromtOverlay
                    .SetButtonTexts("Update", "Create New", "Cancel")
                    .SetButtonActions(
                        () => { UpdateSave(); },
                        () => { Save(); },
                        () => { ServiceLocator.Instance.PromtOverlay.Close(); })
                    .Show("Panel Id: " + level.id + " Level no:" + level.levelNo + " ne şekilde kaydedilsin?.", 3);
            }
            else
            {
                Save();
            }
        }

        void Save()
        {
            // The level is generated from the editor before the wait overlay goes up. The reply
            // goes to SetLevel, so the editor then holds the returned level with its id.
            var levelData = ServiceLocator.Instance.EditorLevelManager.GenerateLevel();
            FreezeUI();

            _requester.Create(LevelNo.text, LevelType.text, LevelGroup.text, LevelOwner.text, GetSelectedLevelDifficulty(), levelData, (result) =>
            {
                UnfreezeUI();

                ServiceLocator.Instance.PromtOverlay.SetOk().Show(result.levelNo + " saved. Panel id:" + result.id, 1);
                ServiceLocator.Instance.EditorLevelManager.SetLevel(result);
            });
        }

        void UpdateSave()
        {
            FreezeUI();
            // Starts from the editor's current level so its id is kept, then overwrites the data
            // and every form field. LevelNo must hold an integer for int.Parse.
            var newLevel = ServiceLocator.Instance.EditorLevelManager.GetLevel();
            newLevel.data = ServiceLocator.Instance.EditorLevelManager.GenerateLevel();
            newLevel.levelNo = int.Parse(LevelNo.text);
            newLevel.type = LevelType.text;
            newLevel.group = LevelGroup.text;
            newLevel.owner = LevelOwner.text;
            newLevel.difficulty = GetSelectedLevelDifficulty();

            _requester.Update(newLevel.id, newLevel, result => {
                UnfreezeUI();
                ServiceLocator.Instance.PromtOverlay.SetOk().Show(result.levelNo + " updated. Panel id:" + result.id, 1);
                ServiceLocator.Instance.EditorLevelManager.SetLevel(result);
            });
        }

        void ClearInputs()
        {
            LevelNo.text = string.Empty;
            LevelType.text = string.Empty;
            LevelGroup.text = string.Empty;
            LevelOwner.text = string.Empty;
            LevelDifficultyDropdown.value = 0;
        }

        void Close()
        {
            gameObject.SetActive(false);
            ServiceLocator.Instance.ShortcutManager.enabled = true;
            ServiceLocator.Instance.ToolManager.TurnOn();
        }

        void SetLevelDifficultyDropdown(string difficulty)
        {
            // Maps a LevelDifficultyType name to a dropdown index: "HardLevel" gives 2. A value
            // that does not parse, such as an empty string, gives 0, and a parsed type with no
            // case leaves the dropdown unchanged.
            try
            {
                switch ((LevelDifficultyType)System.Enum.Parse(typeof(LevelDifficultyType), difficulty))
                {
                    case LevelDifficultyType.NormalLevel:
                        LevelDifficultyDropdown.value = 1;
                        break;
                    case LevelDifficultyType.HardLevel:
                        LevelDifficultyDropdown.value = 2;
                        break;
                    case LevelDifficultyType.SuperHardLevel:
                        LevelDifficultyDropdown.value = 3;
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                LevelDifficultyDropdown.value = 0;
            }
        }

        string GetSelectedLevelDifficulty()
        {
            // Returns the option label rather than the index, so the label is what requests send
            // and what SetLevelDifficultyDropdown must parse back.
            return LevelDifficultyDropdown.options[LevelDifficultyDropdown.value].text;
        }

        void FreezeUI()
        {
            // Invoke looks the method up by name, so renaming FreezeTimeout breaks the timeout. If
            // no reply arrives within 5 seconds, the wait overlay is replaced with an OK prompt.
            Invoke("FreezeTimeout", 5);
            ServiceLocator.Instance.PromtOverlay.Show("Waiting..", 0);
        }

        void UnfreezeUI()
        {
            // Cancelling the pending Invoke keeps a late timeout from closing a prompt shown after
            // the reply.
            CancelInvoke("FreezeTimeout");
            ServiceLocator.Instance.PromtOverlay.Close();
        }

        void FreezeTimeout()
        {
            ServiceLocator.Instance.PromtOverlay.Close();
            ServiceLocator.Instance.PromtOverlay.SetOk().Show("Serverdan beklenen cevap gelmedi. Son yaptiginiz islem basarisiz olmus olabilir.", 1);
        }

    }
}
