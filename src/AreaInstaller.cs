using UnityEngine;
using Zenject;

/// <summary>
/// App-wide bindings for the cafe's areas: area and skin data, the sprite atlases, and the factory
/// of the map items' animation helpers.
/// </summary>
public class AreaInstaller : Installer<AreaInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<AreaDataManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<SkinInfoManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<AtlasManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.BindFactory<GameObject, SpriteItemVisualAnimationHelper, SpriteItemVisualAnimationHelper.Factory>()
            .FromMethod((container, target) => container.InstantiateComponent<SpriteItemVisualAnimationHelper>(target));
    }
}
