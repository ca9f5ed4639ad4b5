using UnityEngine;
using Zenject;

/// <summary>
/// App-wide bindings for the cafe's areas: area, item and skin data, the sprite atlases, the
/// factory of the map items' animation helpers, and the cutscene signal (declared app-wide because
/// the HUD and the map camera listen to it in every scene with a map, cutscenes or not).
/// </summary>
public class AreaInstaller : Installer<AreaInstaller>
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<CutsceneSignal>();
        Container.Bind<AreaDataManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<ItemDataManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<SkinInfoManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<AtlasManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.BindFactory<GameObject, SpriteItemVisualAnimationHelper, SpriteItemVisualAnimationHelper.Factory>()
            .FromMethod((container, target) => container.InstantiateComponent<SpriteItemVisualAnimationHelper>(target));
    }
}
