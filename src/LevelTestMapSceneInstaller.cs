/*
 * Binds one SceneResourceHolder for this scene via a factory method, created eagerly at container
 * start.
 */
using UnityEngine;
using Zenject;
using FluxCore;

public class LevelTestMapSceneInstaller : MonoInstaller<LevelTestMapSceneInstaller> 
{
    public override void InstallBindings()
    {
        Container.Bind<SceneResourceHolder>().FromMethod(SingletonComponent<SceneResourceHolder>.Inject).AsSingle().NonLazy();
    }
}
