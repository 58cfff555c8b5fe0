/*
 * Object-storage helpers: parse an OSS URI into bucket and key, and find a version's file size,
 * taken from StorageSize when set and otherwise from the storage service's object details.
 */
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Parsers;
using ForgeClient = Autodesk.Forge.Dm.Client;

namespace Melvitia.RemoteFileSystem.Forma.Server;

internal static class StorageClientHelpers
{
    public static Autodesk.Storage.Client.OssObject GetOssObject(Uri ossUri)
    {
        OssObjectComponents ossObject = OssObjectParser.Parse(ossUri);
        return new Autodesk.Storage.Client.OssObject()
        {
            Bucket = ossObject.Bucket,
            Key = ossObject.Key,
        };
    }

    public static async Task<long> GetFileSizeAsync(
        this Autodesk.Storage.Client.IStorageClient storageClient,
        ForgeClient.Entities.Generic.Version fileVersion)
    {
        Check.IsNotNull(fileVersion, nameof(fileVersion));

        // StorageId is parsed before StorageSize is checked, so a StorageId that is not an
        // absolute URI makes new Uri throw even when the size is already known.
        var storageObject = GetOssObject(new Uri(fileVersion.StorageId));

        long fileSize;
        if (fileVersion.StorageSize is null)
        {
            // A zero size from storage is raised to 1, so this path never returns 0, while a
            // StorageSize of 0 on the other path is returned as is.
            fileSize = (await storageClient
                .GetObjectDetailsAsync(
                    request: new Autodesk.Storage.Client.Entities.GetObjectDetailsRequest()
                    {
                        ObjectKey = storageObject.Key,
                        BucketKey = storageObject.Bucket,
                    }).ConfigureAwait(false)).Body.Size;

            // specially handle a zero size reported by storage.
            if (fileSize == 0)
                fileSize = 1;
        }
        else
        {
            fileSize = fileVersion.StorageSize.Value;
        }

        return fileSize;
    }
}
