/*
 * Keeps a map from a contract type to the object registered for it, and passes those objects to
 * the injected binder when activation is asked for. Register fills the map and Activate or
 * ActivateAll bind from it later, so registration must come first.
 */
using JALVIREX.Providers.gRPC.Interfaces;
using System;
using System.Collections.Generic;

namespace JALVIREX.Providers.gRPC
{
    internal sealed class Activator : IServiceActivator, IServiceRegistry
    {
        public Activator(IServiceBinder binder)
        {
            _binder = binder;
            _typeToWrapperMap = new Dictionary<Type, object>();
        }

        public void Activate(string typeAsString)
        {
            Type type = (Type.GetType(typeAsString) ??
                throw new Exception("type not found"));
            // Throws KeyNotFoundException if the name resolves to a type but nothing was
            // registered under it.
            object wrapper = _typeToWrapperMap[type];
            _binder.BindService(wrapper);
        }

        public void ActivateAll()
        {
            foreach (var wrapper in _typeToWrapperMap.Values)
                _binder.BindService(wrapper);
        }

        public void Register<T>(object TWrapper)
        {
            // A second registration for the same T replaces the first.
            _typeToWrapperMap[typeof(T)] = TWrapper;
        }

        #region Fields/Properties
        private IServiceBinder _binder;
        private readonly Dictionary<Type, object> _typeToWrapperMap;
        #endregion
    }
}
