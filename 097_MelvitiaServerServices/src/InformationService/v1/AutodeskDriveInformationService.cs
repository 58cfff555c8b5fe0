/*
 * Serves the discovery endpoint that tells clients which API versions run and in what state.
 * Discover packs the running state, minimum version 3, current version 7 and minor version 9 into
 * a data-contract object. GetServiceInformation gives the hosting base class this service's name,
 * abbreviation, namespace and process-id header. The running state lives in a static field that
 * Services switches to an update mode.
 */
using System;
using System.ServiceModel;
using Melvitia.Server.Core.Utils;
using Autodesk.Extensions;
using System.Runtime.Serialization;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Server.Services.InformationService.v1
{
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveInformationService/v1")]
    internal class AutodeskDriveServiceInformation
    {
        public AutodeskDriveServiceInformation(
            RunningState runningState,
            int minimumVersion,
            int currentVersion,
            int currentMinorVersion
        ) {
            RunningState = runningState;
            MinimumVersion = minimumVersion;
            CurrentVersion = currentVersion;
            CurrentMinorVersion = currentMinorVersion;
        }

        [DataMember]
        public RunningState RunningState { get; private set; }

        [DataMember]
        public int MinimumVersion { get; private set; }

        [DataMember]
        public int CurrentVersion { get; private set; }

        [DataMember]
        public int CurrentMinorVersion { get; private set; }
    }

    /// <summary>
    /// One instance serves every call and calls may run at once, so Discover reads only constants,
    /// a readonly field and the static state. Calls are not marshalled to a synchronization
    /// context, and exception details go into faults.
    /// </summary>
    [ServiceBehavior(
        Name = Name,
        ConfigurationName = Name,
        Namespace = Namespace,
        AddressFilterMode = AddressFilterMode.Exact,
        AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple,
        EnsureOrderedDispatch = false,
        IncludeExceptionDetailInFaults = true,
        IgnoreExtensionDataObject = false,
        InstanceContextMode = InstanceContextMode.Single,
        MaxItemsInObjectGraph = 2147483647,
        UseSynchronizationContext = false,
        ValidateMustUnderstand = true
    )]
    internal sealed class AutodeskDriveInformationService : WcfServiceBase, IAutodeskDriveInformationService
    {
        internal const string Name = "AutodeskDriveInformationService";
        internal const string Abbreviation = "IS";
        internal const string VersionAbbreviation = "v1";
        internal const int CurrentVersion = 7;
        internal const int CurrentMinorVersion = 9;
        internal readonly int MinimumVersion;
        internal const string Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveInformationService/v1";
        /// <summary>
        /// Has no scheme, and ServiceHost passes it as is to whichever pipe or TCP binding details
        /// it picks.
        /// </summary>
        internal const string Endpoint = "://localhost/Autodesk/InformationService/v1";
        internal const string AutodeskDriveServiceNamespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v1";

        public AutodeskDriveInformationService(
            IFeatureFlags featureFlags
        ) {
            featureFlags.IsNotNull(nameof(featureFlags));
            MinimumVersion = 3;
        }

        /// <summary>
        /// Builds a fresh object per call, so a change to the static RunningState shows up on the
        /// next Discover.
        /// </summary>
        public AutodeskDriveServiceInformation Discover() =>
            new AutodeskDriveServiceInformation(
                RunningState,
                MinimumVersion,
                CurrentVersion,
                CurrentMinorVersion
            );

        /// <summary>
        /// Callers must send their process id in a "ProcId" header, and the flag marks that header
        /// as required for this service.
        /// </summary>
        public override ServiceInformation GetServiceInformation() =>
            new ServiceInformation(
                serviceName: Name,
                serviceAbbreviation: Abbreviation,
                serviceVersionAbbreviation: VersionAbbreviation,
                serviceNamespace: Namespace,
                headerNameForCallingProcessId: "ProcId",
                headerNameForCallingProcessIdRequired: true
            );

        public static RunningState RunningState = RunningState.Running;
    }
}
