/*
 * Adds a new T component to the given game object through the injected Zenject container, which
 * fills its dependencies.
 */
using UnityEngine;
using Zenject;

public class ComponentFactory<T> : IFactory<GameObject, T> where T : Component
{
    [Inject] private readonly DiContainer _container;

    public DiContainer Container
    {
        get { return _container; }
    }

    public virtual T Create(GameObject prefab)
    {
        return _container.InstantiateComponent<T>(prefab);
    }
}
