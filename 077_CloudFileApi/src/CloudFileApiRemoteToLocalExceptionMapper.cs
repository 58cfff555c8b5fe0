/*
 * Translates exceptions from the cloud file layer into remote-to-local exception categories by
 * checking the exception's Type, then its inner exception, and falling back to Unknown.
 */
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;

namespace CloudFileApi;

internal sealed class CloudFileApiRemoteToLocalExceptionMapper : IRemoteToLocalExceptionMapperAddIn
{
    /// <summary>
    /// Arms are tried top to bottom and the first match wins, so null yields None and any other
    /// exception class yields Unknown.
    /// </summary>
    public RemoteToLocalExceptionType MapException(Exception exception) => exception switch
    {
        null => RemoteToLocalExceptionType.None,

        CloudFileApiException
        {
            Type: CloudFileApiExceptionType.NotACloudFile
        } => RemoteToLocalExceptionType.NotAVirtualFile,

        CloudFileApiException
        {
            Type: CloudFileApiExceptionType.NotInSyncWithTheCloud
        } => RemoteToLocalExceptionType.NotAVirtualFile,

        CloudFileApiException
        {
            Type: CloudFileApiExceptionType.CouldNotObtainOplock
        } => RemoteToLocalExceptionType.Busy,

        CloudFileApiException
        {
            Type: CloudFileApiExceptionType.LeadingOrTrailingWhitespace
        } => RemoteToLocalExceptionType.IllegalName,

        CloudFileApiException
        {
            // This arm follows the first four Type checks, so a ShortLongNameConflict exception
            // wrapping a FileLoadException maps to Busy, not NameConflict.
            InnerException: FileLoadException
        } => RemoteToLocalExceptionType.Busy,

        CloudFileApiException
        {
            Type: CloudFileApiExceptionType.ShortLongNameConflict
        } => RemoteToLocalExceptionType.NameConflict,

        _ => RemoteToLocalExceptionType.Unknown
    };
}
