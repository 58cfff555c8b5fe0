/*
 * Adapts the format-checked metadata extension methods to IL2FSMetaDataSerializer, so callers can
 * depend on an injectable serializer while each call is forwarded to the matching deserializer.
 */
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS
{
    [ExcludeFromCodeCoverage]
    internal sealed class L2FSMetaDataSerializer : IL2FSMetaDataSerializer
    {
        #region IL2FSMetaDataSerializer
        public IFileMetaData DeserializeFileData(IMetaData metaData)
        {
            return metaData.DeserializeFileData();
        }

        public IFolderMetaData DeserializeFolderData(IMetaData metaData)
        {
            return metaData.DeserializeFolderData();
        }

        #endregion
    }
}
