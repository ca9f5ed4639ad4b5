/*
 * Adds no bindings; this scene's container gets nothing from here.
 */
using UnityEngine;
using Zenject;

public class Match3EditorSceneInstaller : MonoInstaller<Match3EditorSceneInstaller> 
{

    public override void InstallBindings()
    {
      
    }
}
