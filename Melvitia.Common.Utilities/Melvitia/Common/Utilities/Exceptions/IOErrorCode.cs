namespace Melvitia.Common.Utilities.Exceptions
{
    /// <summary>
    /// What kind of file system failure an ExpectedIOException reports. Values start at 1, so a
    /// default zero value is not a valid code. The names callers give one failure share one value.
    /// </summary>
    public enum IOErrorCode
    {
        Unknown = 1,
        FileDoesNotExist,
        FileNotFound,
        /// <summary>The path is longer than the file system takes.</summary>
        LongPath,
        FolderNotReachable = LongPath,
        PathTooLong = LongPath,
        NotACloudFile,
        /// <summary>Another program holds the file open.</summary>
        SharingViolation,
        FileInUseException = SharingViolation,
        ExpectedNetworkIOException,
        FatalIOException,
        UnableToCreateTempDirectory
    }
}
