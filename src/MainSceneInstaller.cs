/*
 * Wires the main scene's gameplay services into its Zenject container: cutscene and dialog
 * bindings first, then customer, seating, item, area, tournament, skin-selection, quest and
 * task-icon services, plus the skin, name and pet-name signals. Each Bind call here makes one
 * eagerly created instance, several on fresh GameObjects. Zenject resolves dependencies only after
 * every install finishes, so order here does not decide who can inject whom.
 */
using UnityEngine;
using Zenject;
using FluxCore;
using com.calnero.puzzlecafe;
using PuzzleCafe.Installer;
using com.calnero.core.objective;

public class MainSceneInstaller : MonoInstaller<MainSceneInstaller> {

    public override void InstallBindings()
    {
        // Adds the cutscene installer's bindings to this same container, so they share one scope
        // with the services below.
        CutsceneInstaller.Install(Container);
        DialogInstaller.Install(Container);
        Container.Bind<CustomerManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<CharacterManager>().AsSingle().NonLazy();
        Container.Bind<SeatingManager>().AsSingle().NonLazy();
        Container.Bind<CustomerGroupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        Container.Bind<SceneResourceHolder>().FromMethod(SingletonComponent<SceneResourceHolder>.Inject).AsSingle().NonLazy();

        Container.Bind<ItemInteractionManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        // Binding interfaces too lets the container supply this listener under each interface it
        // implements, including any Zenject lifecycle interface.
        Container.BindInterfacesAndSelfTo<ItemInteractionCutsceneListener>().AsSingle().NonLazy();

        Container.BindInterfacesAndSelfTo<DataSelectionCutsceneListener>().AsSingle().NonLazy();

        Container.Bind<ItemDataManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        Container.BindInterfacesAndSelfTo<AreaLoader>().AsSingle().NonLazy();
        Container.Bind<LocatorLoader>().AsSingle().NonLazy();

        Container.BindInterfacesAndSelfTo<TournamentSignalListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        Container.DeclareSignal<SkinSelectionSignal>();
        Container.DeclareSignal<NameEnterSignal>();
        Container.DeclareSignal<PetNameEnterSignal>();

        Container.Bind<SkinSelectionHelper>().AsSingle().NonLazy();
        Container.Bind<SkinSelectionUIHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

	Container.Bind<ExtendedQuestManager>().FromMethod(SingletonComponent<ExtendedQuestManager>.Inject).AsSingle().NonLazy();

        Container.Bind<TaskIconProvider>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<AreaUnlockListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
    }
}
