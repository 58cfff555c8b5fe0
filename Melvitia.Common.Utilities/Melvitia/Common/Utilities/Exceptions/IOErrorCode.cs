namespace Melvitia.Common.Utilities.Exceptions
{
    /// <summary>
    /// What kind of file system failure an ExpectedIOException reports. Values start at 1, so a
    /// default zero value is not a valid code.
    /// </summary>
    public enum IOErrorCode
    {
        Unknown = 1,
        FileDoesNotExist,
        FileNotFound,
        FolderNotReachable,
        NotACloudFile,
        PathTooLong,
        LongPath,
        SharingViolation,
        FileInUseException,
        ExpectedNetworkIOException,
        FatalIOException,
        UnableToCreateTempDirectory
    }
}
