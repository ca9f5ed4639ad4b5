using FluxCore.DataGenerator;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// Binds the framework's services: the backend connection and logger (shared singletons),
    /// network state, the saved data with its conflict handling and periodic sync, the user
    /// id conflict signal, and the asset bundle loader. The signal bus must be installed first.
    /// </summary>
    public class FluxInstaller : Installer<FluxInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<FluxManager>().FromMethod(SingletonComponent<FluxManager>.Inject).AsSingle().NonLazy();
            Container.Bind<LogManager>().FromMethod(SingletonComponent<LogManager>.Inject).AsSingle().NonLazy();
            Container.Bind<ConnectionManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

            Container.DeclareSignal<AppUserIdConflictSignal>();
            Container.Bind<IDataConflictController>().To<DataConflictController>().AsSingle();
            Container.Bind<IDataLogGenerator>().To<DataLogGenerator>().AsSingle();
            Container.BindInterfacesAndSelfTo<DataSelectionController>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DataManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DataSyncChecker>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

            // The asset bundle loader that the managers read their collections and levels through, its
            // status signal and the listener that shows the download popup.
            Container.BindInterfacesAndSelfTo<Calnero.AssetBundles.ConditionalLoader.AssetBundleManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.DeclareSignal<Calnero.AssetBundles.ConditionalLoader.AssetBundleManager.StatusInfo>();
            Container.BindInterfacesAndSelfTo<DownloadListener>().AsSingle().NonLazy();
        }
    }
}
