// Stand-in for Zenject's reflection cache: per type, the constructor to call and the [Inject]
// fields, properties and methods, base classes first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Zenject
{
    internal class InjectMember
    {
        public Type Type;
        public InjectAttributeBase Attribute;
        public FieldInfo Field;
        public PropertyInfo Property;

        public void Set(object target, object value)
        {
            if (Field != null)
            {
                Field.SetValue(target, value);
            }
            else
            {
                Property.SetValue(target, value);
            }
        }
    }

    internal class InjectTypeInfo
    {
        private const BindingFlags Declared =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, InjectTypeInfo> Cache = new Dictionary<Type, InjectTypeInfo>();

        public readonly List<InjectMember> Members = new List<InjectMember>();
        public readonly List<MethodInfo> Methods = new List<MethodInfo>();
        public ConstructorInfo Constructor;

        public static InjectTypeInfo Get(Type type)
        {
            InjectTypeInfo info;
            lock (Cache)
            {
                if (!Cache.TryGetValue(type, out info))
                {
                    info = new InjectTypeInfo(type);
                    Cache[type] = info;
                }
            }
            return info;
        }

        private InjectTypeInfo(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    var attribute = field.GetCustomAttribute<InjectAttributeBase>();
                    if (attribute != null)
                    {
                        Members.Add(new InjectMember { Type = field.FieldType, Attribute = attribute, Field = field });
                    }
                }
                foreach (PropertyInfo property in t.GetProperties(Declared))
                {
                    var attribute = property.GetCustomAttribute<InjectAttributeBase>();
                    if (attribute == null)
                    {
                        continue;
                    }
                    var member = new InjectMember { Type = property.PropertyType, Attribute = attribute };
                    if (property.CanWrite)
                    {
                        member.Property = property;
                    }
                    else
                    {
                        member.Field = t.GetField("<" + property.Name + ">k__BackingField", Declared);
                    }
                    if (member.Property != null || member.Field != null)
                    {
                        Members.Add(member);
                    }
                }
            }
            foreach (Type t in chain)
            {
                foreach (MethodInfo method in t.GetMethods(Declared))
                {
                    if (method.GetCustomAttribute<InjectAttribute>() != null)
                    {
                        Methods.Add(method);
                    }
                }
            }
            Constructor = ChooseConstructor(type);
        }

        /// <summary>The [Inject] constructor, else the only public one, else the public one with fewest parameters.</summary>
        private static ConstructorInfo ChooseConstructor(Type type)
        {
            ConstructorInfo[] all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (ConstructorInfo constructor in all)
            {
                if (constructor.GetCustomAttribute<InjectAttribute>() != null)
                {
                    return constructor;
                }
            }
            ConstructorInfo[] candidates = type.GetConstructors();
            if (candidates.Length == 0)
            {
                candidates = all;
            }
            ConstructorInfo chosen = null;
            foreach (ConstructorInfo constructor in candidates)
            {
                if (chosen == null || constructor.GetParameters().Length < chosen.GetParameters().Length)
                {
                    chosen = constructor;
                }
            }
            return chosen;
        }
    }
}
