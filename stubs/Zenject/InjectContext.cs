// Stand-in for Zenject's InjectContext and ZenjectException: what is being asked for (type, id,
// optional), by which type, from which container; FromMethod callbacks receive it.
using System;

namespace Zenject
{
    public class InjectContext
    {
        public DiContainer Container { get; set; }

        /// <summary>The type asked for.</summary>
        public Type MemberType { get; set; }

        /// <summary>The type being injected into; null for a direct Resolve.</summary>
        public Type ObjectType { get; set; }

        public object Identifier { get; set; }

        public bool Optional { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }

        public ZenjectException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
