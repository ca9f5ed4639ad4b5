using Zenject;

/// <summary>
/// App-wide bindings of the spin wheel: its manager (the cooldown between spins, counted by the
/// TimeManager) and the notification setter that keeps the spin ready and spin forgotten
/// notifications in step with it.
/// </summary>
public class SpinInstaller : Installer<SpinInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<SpinManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<SpinNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
    }
}
