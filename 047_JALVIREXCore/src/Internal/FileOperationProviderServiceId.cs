using System;

namespace JALVIREX.Core.Internal
{
    /// <summary>
    /// Helper class for fileOperationProvider ID and Service Id connecting
    /// 
    /// JALVIREX Services require the same IFileOperationServiceCfg.Guid defined in separate <see cref="FileOperationProviderConfiguration"/>  
    /// have different service Ids.
    /// </summary>
    internal sealed class FileOperationProviderServiceId               
    {
        public FileOperationProviderServiceId(Guid operationProviderId, Guid serviceId)
        {
            OperationsProviderId = operationProviderId;
            ServiceId = serviceId;
        }
        public Guid OperationsProviderId { get; }
        public Guid ServiceId { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is FileOperationProviderServiceId other))
                return false;

            return other.OperationsProviderId.Equals(OperationsProviderId) && other.ServiceId.Equals(ServiceId);
        }

        public override int GetHashCode()
        {
            // A tuple hash keeps GetHashCode consistent with Equals, which compares both GUIDs.
            var hashCode = (OperationsProviderId, ServiceId);
            return hashCode.GetHashCode();
        }
    }
}
