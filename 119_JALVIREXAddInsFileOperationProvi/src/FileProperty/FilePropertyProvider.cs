/*
 * Implements a file-property service for this provider that never reads or writes any properties.
 * Reads always succeed with empty results, and every update attempt is refused with an error
 * result.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using JALVIREX.SDK.Common;
using ProviderPropertyResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax.FileProperty
{
    using FileProperty = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FileProperty;

    /// <summary>
    /// Created by _3dsMaxProvider each time its FilePropertyService is read, so it keeps no state
    /// between calls.
    /// </summary>
    public class FilePropertyProvider : FilePropertyServiceBase
    {
        /// <summary>
        /// Comes from the constant in Identity, so this service and the provider configuration
        /// share one id.
        /// </summary>
        public override String ProviderId => Identity.ProviderIdString;

        /// <summary>
        /// Tells callers not to request updates. UpdateFileProperties still answers with a failure
        /// if they do.
        /// </summary>
        public override Boolean SupportsFilePropertiesUpdates => false;

        /// <summary>
        /// Builds no properties, so a successful call returns two empty arrays with Processed and
        /// no exception.
        /// </summary>
        public override GetFilePropertiesResult GetFileProperties(SourceFile file, ProviderPropertyManagerInstance propertyManagerInstance)
        {
            try
            {
                List<FileProperty> properties = new List<FileProperty>();
                List<ProviderPropertyResult> providerPropertiesResult = new List<ProviderPropertyResult>();

                return new GetFilePropertiesResult(properties.ToArray(), providerPropertiesResult.ToArray(), ProcessedStatus.Processed, null);
            }
            catch (Exception ex)
            {
                // The failure result also carries empty arrays, but it is marked
                // ProcessedWithErrors and includes the caught exception.
                return new GetFilePropertiesResult(Array.Empty<FileProperty>(), Array.Empty<ProviderPropertyResult>(), ProcessedStatus.ProcessedWithErrors, ex);
            }
        }

        public override UpdateFilePropertiesResult UpdateFileProperties(SourceFile file, FileProperty[] fileProperties, ProviderPropertyManagerInstance propertyManagerInstance)
        {
            // Always fails the same way, with a NotSupportedException, whatever file or properties
            // are passed in.
            return new UpdateFilePropertiesResult(Array.Empty<UpdatedFileProperty>(), Array.Empty<ProviderPropertyResult>(), ProcessedStatus.ProcessedWithErrors, new NotSupportedException("File properties updates are not supported"));
        }
    }
}
