/*
 * Loads the main scene, or clears all level data and then loads the editor scene, both
 * asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Match3
{
    public class ReturnButton : MonoBehaviour
    {
        public void ReturnToMainScene()
        {
            SceneManager.LoadSceneAsync("MainScene");
        }
        
        public void ReturnToEditor()
        {
            ServiceProvider.Instance.LevelManager.ClearAll();
            SceneManager.LoadSceneAsync("Match3EditorScene");
        }
    }
}
