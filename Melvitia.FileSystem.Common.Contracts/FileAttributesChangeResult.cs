using System.Collections.Generic;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>The lock and compliance comparison of one file with its cached properties.</summary>
    public sealed class FileAttributesChangeResult
    {
        public FileAttributesChangeResult(AttributeChangeResult<IFileLockInformation> lockResult, AttributeChangeResult<IFileComplianceInformation> complianceResult)
        {
            LockResult = lockResult;
            ComplianceResult = complianceResult;
        }

        public AttributeChangeResult<IFileLockInformation> LockResult { get; }

        public AttributeChangeResult<IFileComplianceInformation> ComplianceResult { get; }

        public bool HasAttributesChanged => LockResult.HasChanged || ComplianceResult.HasChanged;

        /// <summary>The values before the change: the cached one where an attribute changed, else the current one.</summary>
        public IEnumerable<IItemAttribute> GetPreviousAttributesCollection() => new IItemAttribute[] { Previous(LockResult), Previous(ComplianceResult) };

        /// <summary>The current values of both attributes.</summary>
        public IEnumerable<IItemAttribute> GetChangedAttributesCollection() => new IItemAttribute[] { LockResult.Current, ComplianceResult.Current };

        private static IItemAttribute Previous<T>(AttributeChangeResult<T> result) =>
            (IItemAttribute)(result is AttributeChangeResult<T>.AttributeChanged changed ? changed.Previous : result.Current);
    }
}
