/*
 * Selects a service implementation by drive-type key. The constructor pairs each service with the
 * drive type returned by the supplied function and with its runtime type. It then hands these
 * pairs, the services and the drive-type provider to DriveTypeServiceSelector, and Select forwards
 * to that selector unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.DependencyInjection;

namespace Melvitia.Core
{
    public sealed class DynamicDriveTypeServiceSelector<TService> : IDriveTypeServiceSelector<TService>
    {
        private readonly IDriveTypeServiceSelector<TService> _driveTypeServiceSelector;

        public DynamicDriveTypeServiceSelector(Func<TService, string> getServicesDriveTypeFunc, IEnumerable<TService> services, IDriveTypesProvider allDriveTypesProvider)
        {
            _driveTypeServiceSelector = CreateDriveTypeServiceSelector(getServicesDriveTypeFunc, services, allDriveTypesProvider);
        }

        public TService Select(string key) => _driveTypeServiceSelector.Select(key);

        /// <summary>
        /// Null arguments throw before anything is enumerated. getServicesDriveTypeFunc runs once
        /// per service here, so a failure in it surfaces during construction.
        /// </summary>
        private static IDriveTypeServiceSelector<TService> CreateDriveTypeServiceSelector(Func<TService, string> getServicesDriveTypeFunc, IEnumerable<TService> services, IDriveTypesProvider allDriveTypesProvider)
        {
            Check.IsNotNull(getServicesDriveTypeFunc, nameof(getServicesDriveTypeFunc));
            Check.IsNotNull(services, nameof(services));
            Check.IsNotNull(allDriveTypesProvider, nameof(allDriveTypesProvider));

            var serviceSelections = new List<IDriveTypeToServiceType<TService>>();
            // ToArray forces the projection right away, so the pairs are fixed at construction
            // time.
            serviceSelections.AddRange(services
                                       .Select(s => new DriveTypeToServiceType<TService>(getServicesDriveTypeFunc(s), s.GetType()))
                                       .ToArray());
            return new DriveTypeServiceSelector<TService>(serviceSelections, services, allDriveTypesProvider);
        }
    }
}
