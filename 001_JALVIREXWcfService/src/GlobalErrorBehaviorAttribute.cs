/*
 * A WCF service behavior attribute that attaches a global error handler to the service host. The
 * constructor stores the handler type. When the host applies dispatch behaviors,
 * ApplyDispatchBehavior creates one instance of that type and adds it to every channel dispatcher.
 * Validate and AddBindingParameters return without doing anything.
 */
using System;
using System.ServiceModel.Description;

namespace JALVIREX.WcfService
{
    /// <summary>
    /// Attribute implementing IServiceBehavior
    /// </summary>
    class GlobalErrorBehaviorAttribute : Attribute, IServiceBehavior
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="errorHandlerType">Type of the error handler to attach</param>
        public GlobalErrorBehaviorAttribute(Type errorHandlerType)
        {
            _errorHandlerType = errorHandlerType;
        }

        /// <summary>
        /// Validate the service
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            return;
        }

        /// <summary>
        /// AddBindingParameters
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase,
            System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
            return;
        }

        /// <summary>
        /// Apply behavior
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            System.ServiceModel.Dispatcher.IErrorHandler errorHandler;
            try
            {
                // Activator.CreateInstance(Type) needs a public parameterless constructor, and the
                // cast needs the type to implement IErrorHandler.
                errorHandler = (System.ServiceModel.Dispatcher.IErrorHandler) Activator.CreateInstance(_errorHandlerType);
            }
            catch (MissingMethodException except)
            {
                // A type without a usable parameterless constructor is reported as an
                // ArgumentException that keeps the original exception as its inner exception.
                throw new ArgumentException(Resource.GlobalErrorBehaviorAttributeEx_MissingMethod, except);
            }
            catch (InvalidCastException except)
            {
                // A type that does not implement IErrorHandler fails the cast and is reported the
                // same way.
                throw new ArgumentException(Resource.GlobalErrorBehaviorAttributeEx_InvalidCast, except);
            }

            // A single handler instance is shared by all dispatchers, so it may receive calls from
            // several channels at once.
            foreach (System.ServiceModel.Dispatcher.ChannelDispatcherBase baseChannelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                // Only ChannelDispatcher exposes ErrorHandlers, so other ChannelDispatcherBase
                // entries are skipped.
                System.ServiceModel.Dispatcher.ChannelDispatcher channelDispatcher = baseChannelDispatcher as System.ServiceModel.Dispatcher.ChannelDispatcher;
                if (channelDispatcher != null)
                {
                    channelDispatcher.ErrorHandlers.Add(errorHandler);
                }
            }
        }

        #region private
        /// <summary>
        /// Set once in the constructor and read only when dispatch behavior is applied.
        /// </summary>
        private readonly Type _errorHandlerType;
        #endregion
    }
}
