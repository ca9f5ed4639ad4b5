using Zenject;

/// <summary>
/// Scene bindings for playing cutscenes: the manager and the command factory (the cutscene signal
/// is declared app-wide by AreaInstaller).
/// </summary>
public class CutsceneInstaller : Installer<CutsceneInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<CutsceneCommand.Factory>().AsSingle();
        Container.Bind<CutsceneManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
    }
}
