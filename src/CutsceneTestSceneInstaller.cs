/*
 * Registers what the cutscene test scene needs with Zenject: it runs the cutscene and dialog
 * installers, binds managers and helpers as single instances, and declares three signals. Bindings
 * marked NonLazy are built when the container starts rather than on first injection.
 */
using Zenject;
using PuzzleCafe.Installer;
using com.calnero.puzzlecafe;
using DG.Tweening;
using FluxCore;

public class CutsceneTestSceneInstaller : MonoInstaller<MainSceneInstaller>
{
    public override void InstallBindings()
    {
        Installer<CutsceneInstaller>.Install(Container);
        Installer<DialogInstaller>.Install(Container);

        // FromNewComponentOnNewGameObject creates a fresh GameObject that carries the component,
        // which is how MonoBehaviour managers are bound here.
        Container.Bind<CustomerManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<CharacterManager>().AsSingle().NonLazy();
        Container.Bind<SeatingManager>().AsSingle().NonLazy();
        Container.Bind<CustomerGroupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<SceneResourceHolder>().FromMethod(SingletonComponent<SceneResourceHolder>.Inject).AsSingle().NonLazy();

        // BindInterfacesAndSelfTo also makes AreaLoader resolvable through every interface it
        // implements.
        Container.BindInterfacesAndSelfTo<AreaLoader>().AsSingle().NonLazy();
        Container.Bind<LocatorLoader>().AsSingle().NonLazy();
        Container.Bind<TaskIconProvider>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        // Signals must be declared before a SignalBus can subscribe to or fire them.
        Container.DeclareSignal<SkinSelectionSignal>();
        Container.DeclareSignal<NameEnterSignal>();
        Container.DeclareSignal<PetNameEnterSignal>();

        Container.Bind<SkinSelectionHelper>().AsSingle().NonLazy();
        Container.Bind<SkinSelectionUIHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<UITweenHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        // Without NonLazy, AtlasManager is created only when something first requests it.
        Container.Bind<AtlasManager>().FromNewComponentOnNewGameObject().AsSingle();

        Container.Bind<LoadingManager>().AsSingle().NonLazy();
        Container.Bind<ExtendedQuestManager>().FromMethod(SingletonComponent<ExtendedQuestManager>.Inject).AsSingle().NonLazy();
        Container.Bind<ItemInteractionManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
    }
}
