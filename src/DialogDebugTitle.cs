/*
 * A debug label for dialogs that is made hidden and empty in the editor. It shows only when cheats
 * are allowed and the static Active flag is set, and this is rechecked each time its text is set.
 */
using UnityEngine;
using UnityEngine.UI;
using com.calnero.managers.cheatManager;
using Zenject;

public class DialogDebugTitle : MonoBehaviour
{
    // Inject
    [Inject] private CheatManager _cheatManager;

    [SerializeField] private Text Text;

    public static bool Active = false;

	/// <summary>
	/// OnValidate runs in the editor, so the saved object starts inactive with empty text.
	/// </summary>
	void OnValidate ()
    {
        gameObject.SetActive(false);
        Text = GetComponentInChildren<Text>();
        Text.text = string.Empty;
    }

    private void Start()
    {
        if (_cheatManager.CanCheat())
        {
            gameObject.SetActive(Active);
        }
    }

    public void SetText(string str)
    {
        Text.text = str;

        if (_cheatManager.CanCheat())
        {
            gameObject.SetActive(Active);
        }
    }
}
