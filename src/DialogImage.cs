/*
 * Remembers the sprite name assigned in the editor. At runtime it replaces the image's sprite and
 * material with the ones the character info manager returns for that name.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Image))]
public class DialogImage : MonoBehaviour
{
    // Inject
    [Inject] private CharacterInfoManager _characterInfoManager;

    [SerializeField]
    private string SpriteName;
    [SerializeField]
    private Image Image;

    private void OnValidate()
    {
        Image = GetComponent<Image>();
        if (Image.sprite)
        {
            SpriteName = Image.sprite.name;
        }
    }

    private void Start()
    {
        Image.sprite = _characterInfoManager.GetSpeakerSprite(SpriteName);
        Image.material = _characterInfoManager.GetSpeakerSpriteMaterial(SpriteName);        
    }
}
