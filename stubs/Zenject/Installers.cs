// Stand-in for Zenject's installers: Installer<T> (plain class, Installer<T>.Install(container)
// makes one through the container and runs its InstallBindings) and MonoInstaller<T> (a
// MonoBehaviour the start installs with DiContainer.Install). Both receive the container through
// [Inject] and write their bindings into it.
using UnityEngine;

namespace Zenject
{
    public interface IInstaller
    {
        void InstallBindings();
    }

    public abstract class InstallerBase : IInstaller
    {
        [Inject]
        private DiContainer _container = null;

        protected DiContainer Container
        {
            get { return _container; }
        }

        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container)
        {
            container.Instantiate<TDerived>().InstallBindings();
        }
    }

    public class MonoInstaller : MonoBehaviour, IInstaller
    {
        [Inject]
        private DiContainer _container = null;

        protected DiContainer Container
        {
            get { return _container; }
        }

        public virtual void InstallBindings()
        {
        }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }
}
