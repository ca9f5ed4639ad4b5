/*
 * Connects the editor's toolbar buttons to EditorLevelManager actions and to the tutorial and
 * multi-board panels. The New button first asks for confirmation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Match3Editor
{
    public class LevelButtons : MonoBehaviour
    {
        [SerializeField] Button StartMatch3;
        [SerializeField] Button New;
        [SerializeField] Button Save;
        [SerializeField] Button SaveAs;
        [SerializeField] Button Load;
        [SerializeField] Button LoadLast;
        [SerializeField] Button Server;
        [SerializeField] Button Tutorial;
        [SerializeField] Button MultiBoard;
        [SerializeField] EditorLevelManager LevelManager;

        void Start()
        {
            StartMatch3.onClick.AddListener(() => LevelManager.StartMatch3());
            New.onClick.AddListener(NewPromt);
            Save.onClick.AddListener(() => LevelManager.SaveNow());
            // The LoadLast button goes through New(), which reloads the editor scene; the new
            // instance's Start then restores the last started level.
            LoadLast.onClick.AddListener(() => LevelManager.New());
            Server.onClick.AddListener(() => LevelManager.OpenServerPanel());
            Tutorial.onClick.AddListener(() => ServiceLocator.Instance.TutorialPanel.gameObject.SetActive(true));
            MultiBoard.onClick.AddListener(() => ServiceLocator.Instance.MultiBoardPanel.gameObject.SetActive(true));
        }

        /// <summary>
        /// Shows a two-button confirmation. The button labelled "Quit" opens the new-level size
        /// panel and "Cancel" closes the prompt; the third label is empty and has no action.
        /// </summary>
        private void NewPromt()
        {
            ServiceLocator.Instance.PromtOverlay.SetButtonTexts("Quit", "Cancel", string.Empty)
                .SetButtonActions(() => ServiceLocator.Instance.NewLevelPanel.gameObject.SetActive(true), ServiceLocator.Instance.PromtOverlay.Close, null)
                .Show("Yeni board olusturmak istediginize emin misiniz? Kaydedilmemis degisikleriniz kaybolacaktir.", 2);
        }
    }

}
