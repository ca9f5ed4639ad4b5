using Zenject;

/// <summary>
/// Scene bindings for playing cutscenes: the manager, the command factory and the cutscene signal.
/// </summary>
public class CutsceneInstaller : Installer<CutsceneInstaller>
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<CutsceneSignal>();
        Container.Bind<CutsceneCommand.Factory>().AsSingle();
        Container.Bind<CutsceneManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
    }
}
