using System;
using Autodesk.DM.Wip.Operations;

namespace Autodesk.DM.Wip
{
    /// <summary>
    /// Thrown instead of making a call to a service that the settings force to fail.
    /// </summary>
    public class ForcedServiceFailureException : Exception
    {
        public ForcedServiceFailureException(ServiceNames service, string operation)
            : base($"{service}.{operation} was made to fail by the ForceServiceFailures setting.")
        {
            Service = service;
        }

        public ServiceNames Service { get; }
    }
}
