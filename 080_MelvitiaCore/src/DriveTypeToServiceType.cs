/*
 * Maps one drive-type key to a service type by wrapping a KeyedServiceType. The one-argument
 * constructor uses TService itself as the service type, and both properties read straight through
 * the wrapper.
 */
using System;
using Melvitia.Common.Utilities.DependencyInjection;

namespace Melvitia.Core
{
    public sealed class DriveTypeToServiceType<TService> : IDriveTypeToServiceType<TService>
    {
        private readonly IKeyedServiceType<string, TService> _keyedService;

        public DriveTypeToServiceType(string driveType, Type serviceType) { _keyedService = new KeyedServiceType<string, TService>(driveType, serviceType); }

        public DriveTypeToServiceType(string driveType) : this(driveType, typeof(TService)) { }

        public string Key => _keyedService.Key;

        public Type ServiceType => _keyedService.ServiceType;
    }
}
