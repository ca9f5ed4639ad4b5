// Stand-in for Zenject's lifecycle interfaces: a container calls Initialize on the bound
// IInitializables when it starts (DiContainer.ResolveRoots) and Tick on the bound ITickables on
// each DiContainer.Tick.
namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }
}
