using System;
using System.AddIn.Contract;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts {
    /// <summary>
    /// The enumeration describes the process state. 
    /// </summary>
    public enum ProcessedStatus {
        /// <summary>
        /// The operations was not processed at all.
        /// </summary>
        NotProcessed,

        /// <summary>
        /// The operations was processed with errors. Information about the errors can be exposed by the
        /// <see cref="FileProperties.FileProperty.Exception"/> property.
        /// </summary>
        ProcessedWithErrors,

        /// <summary>
        /// The operation was processed successful.
        /// </summary>
        Processed,
    }
}
