// Stand-in helper for what a Unity scene or prefab file would hold: FillPlaceholders gives each null public or
// [SerializeField] field of an engine type (GameObject, Transform, components, Sprite, Material, ...) a blank
// placeholder, as the start does for the components it puts in a scene; a null serialized list or [Serializable] class
// field a new instance, as Unity's deserialization gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class SceneObjects
    {
        /// <summary>Fills the null serialized fields of engine types (also empty lists/arrays stay as they are).
        /// A GameObject or component placeholder is a new child object of the component's object, named after the field.</summary>
        public static void FillPlaceholders(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!Object.IsSerialized(f)) continue;
                    if (!typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        // Unity's deserialization never leaves a serialized list or [Serializable] class null.
                        Type ft = f.FieldType;
                        bool made = (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                            || (ft.IsClass && ft.IsSerializable && !ft.IsArray && ft != typeof(string) && ft.GetConstructor(Type.EmptyTypes) != null);
                        if (made && f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(ft));
                        continue;
                    }
                    if (f.GetValue(c) is Object current && current) continue;
                    object v = Make(f.FieldType, f.Name, c);
                    if (v != null) f.SetValue(c, v);
                }
        }

        static Object Make(Type type, string name, Component owner)
        {
            if (type.IsAbstract && !typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface) return null;
                bool rect = owner.transform is RectTransform;
                var go = new GameObject(name, rect, false);
                go.m_Transform.SetParentInternal(owner.transform, false);
                go.m_SceneHandle = owner.gameObject.RootSceneHandle;
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform) || type == typeof(RectTransform)) return go.AddComponent(type);
                return go.AddComponent(type);
            }
            return Resources.Placeholder(type, name);
        }
    }
}
