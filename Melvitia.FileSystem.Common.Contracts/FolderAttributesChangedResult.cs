using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>The naming standard comparison of one folder with its cached properties.</summary>
    public sealed class FolderAttributesChangedResult
    {
        public FolderAttributesChangedResult(AttributeChangeResult<IFolderNamingStandard> namingStandardResult)
        {
            NamingStandardResult = namingStandardResult;
        }

        public AttributeChangeResult<IFolderNamingStandard> NamingStandardResult { get; }

        public bool HasAttributesChanged => NamingStandardResult.HasChanged;
    }
}
