/*
 * Translates placeholder metadata into the native CF_PLACEHOLDER_CREATE_INFO used by the Cloud
 * Files API. Each call pins the identity bytes so the returned structure can point at them. The
 * pin is kept in a list until Dispose frees it, so the builder must outlive every native use of
 * the structures it produced. Flags, attributes and size depend on whether the metadata is a file
 * or a directory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CloudFileApi.ExtensionMethods;
using Vanara.PInvoke;

namespace CloudFileApi.Utilities;

internal sealed class PlaceholderBuilder : IPlaceholderBuilder
{
    /// <summary>
    /// Holds one pinned handle for each generated structure until Dispose.
    /// </summary>
    private readonly List<GCHandle> _disposeBag = new();
    private List<GCHandle> DisposeBag => _disposeBag;

    /// <summary>
    /// After Dispose, the FileIdentity pointers from earlier calls point at unpinned memory.
    /// Dispose only after the native call that reads them has returned.
    /// </summary>
    public void Dispose()
    {
        DisposeBag.ForEach(x => x.Free());
        DisposeBag.Clear();
    }

    public CldApi.CF_PLACEHOLDER_CREATE_INFO GenerateNativePlaceholderCreateInfo(
        IPlaceholderMetadata placeholderInfo,
        FileFlagsAndAttributes attributes,
        bool forceInSync = false
    )
    {
        // A null Identity and a null byte array both end in ArgumentException.
        var identityBytes = placeholderInfo.Identity?.ToByteArray();
        if (identityBytes == null)
        {
            throw new ArgumentException($"Every placeholder must have a unique, non-null identity");
        }

        // Pinning keeps the garbage collector from moving the array while native code reads it
        // through identityPtr.
        var pinnedFieldIdentity = GCHandle.Alloc(identityBytes, GCHandleType.Pinned);
        var identityPtr = pinnedFieldIdentity.AddrOfPinnedObject();

        DisposeBag.Add(pinnedFieldIdentity);

        var flags = CldApi.CF_PLACEHOLDER_CREATE_FLAGS.CF_PLACEHOLDER_CREATE_FLAG_NONE;

        // forceInSync marks the placeholder in sync even when the metadata says it is not.
        if (placeholderInfo.InSync || forceInSync)
        {
            flags |= CldApi.CF_PLACEHOLDER_CREATE_FLAGS.CF_PLACEHOLDER_CREATE_FLAG_MARK_IN_SYNC;
        }

        // CfApi files can either be 0 (no size) or have the size. Directories can only be 0
        var size = placeholderInfo is PlaceholderMetadata.File fileInfo ? fileInfo.Length : 0;

        // A directory that does not ask for on-demand population gets the flag that disables it.
        // Any other metadata type leaves the flags and attributes as passed.
        if (placeholderInfo is PlaceholderMetadata.Directory directoryInfo)
        {
            if (!directoryInfo.OnDemandPopulation)
                flags |= CldApi.CF_PLACEHOLDER_CREATE_FLAGS.CF_PLACEHOLDER_CREATE_FLAG_DISABLE_ON_DEMAND_POPULATION;

            // Directory placeholders must carry the directory attribute.
            attributes |= FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY;
        }

        else if (placeholderInfo is PlaceholderMetadata.File)
        {
            // Required - adding the flag to a file, will make the system reject your request
            attributes &= ~FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY;

            // If no attributes are provided on a file, we need to at least provide normal
            if (attributes == 0)
                attributes |= FileFlagsAndAttributes.FILE_ATTRIBUTE_NORMAL;
        }


        // FileSize is the file length for a file and 0 for anything else. The four timestamps are
        // copied from the metadata.
        var metadata = new CldApi.CF_FS_METADATA
        {
            FileSize = size,
            BasicInfo = new Kernel32.FILE_BASIC_INFO
            {
                CreationTime = placeholderInfo.CreationTime.ToFileTimeStruct(),
                LastAccessTime = placeholderInfo.LastAccessTime.ToFileTimeStruct(),
                LastWriteTime = placeholderInfo.LastWriteTime.ToFileTimeStruct(),
                ChangeTime =  placeholderInfo.ChangeTime.ToFileTimeStruct(),
                FileAttributes = attributes
            }
        };

        // Result is preset to E_PENDING. The per-entry outcome of the native create is reported
        // back in this field.
        return new CldApi.CF_PLACEHOLDER_CREATE_INFO
        {
            FileIdentity = identityPtr,
            FileIdentityLength = (uint)identityBytes.Length,
            RelativeFileName = placeholderInfo.Name,
            Flags = flags,
            FsMetadata = metadata,
            Result = HRESULT.E_PENDING
        };
    }
}
