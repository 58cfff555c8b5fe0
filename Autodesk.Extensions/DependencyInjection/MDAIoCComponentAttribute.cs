using System;

namespace Autodesk.Extensions.DependencyInjection
{
    /// <summary>
    /// Marks the constructor (or class) a container registers a component by: its lifetime, the key
    /// it is registered under and the types it is registered as.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor)]
    public sealed class MDAIoCComponentAttribute : Attribute
    {
        public DependencyRegistrationLifeTime DefaultLifeTime { get; set; } = DependencyRegistrationLifeTime.Transient;

        public string Key { get; set; }

        public Type[] RegisterInterfaces { get; set; } = Type.EmptyTypes;
    }
}
