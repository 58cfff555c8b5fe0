/*
 * Binds a service object to a gRPC binder by reflection. The object's type must carry a
 * BindServiceMethodAttribute that names a bind method and the type declaring it. That method is
 * then invoked with the binder from the injected provider and the object.
 */
using JALVIREX.Providers.gRPC.Interfaces;
using Grpc.Core;
using System;
using System.Reflection;

namespace JALVIREX.Providers.gRPC
{
    internal class GenericBinder : IServiceBinder
    {
        public GenericBinder(IBinderBaseProvider binderProvider)
        {
            _binderProvider = binderProvider;
        }

        public void BindService(object objectToBind)
        {
            //Get the type
            Type objectToBindType = objectToBind.GetType();

            // Get the BindServiceMethodAttribute attribute
            object[] attributes = objectToBindType.GetCustomAttributes(typeof(BindServiceMethodAttribute), true);

            // Without the attribute there is no way to find the bind method, so the call fails
            // here.
            if (attributes.Length < 1)
                throw new ArgumentException("Type must have a BindServiceMethodAttribute");

            // Only the first attribute found is used.
            BindServiceMethodAttribute bindServiceMethodAttribute = (BindServiceMethodAttribute)attributes[0];

            //Get the type to reflect against
            Type bindingType = bindServiceMethodAttribute.BindType;

            //Get the name of the static method
            string bindingMethodName = bindServiceMethodAttribute.BindMethodName;

            //Find the BindService by reflection
            MethodInfo? mi = bindingType.GetMethod(bindingMethodName, new Type[] { _binderProvider.Binder.GetType(), objectToBindType });

            // Lookup is by name plus the runtime types of the binder and the object, in that
            // order. Invoke then passes a null target, which works only when the found method is
            // static.
            if (mi == null)
                throw new InvalidOperationException($"Method '{bindingMethodName}' not found in type '{bindingType.FullName}'.");

            //Invoke the service binder
            mi.Invoke(null, new object[] { _binderProvider.Binder, objectToBind });
        }

        #region Fields
        private IBinderBaseProvider _binderProvider;
        #endregion
    }
}
