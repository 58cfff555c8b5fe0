/*
 * Immutable option objects carry validation settings for automation requests, each set once in its
 * constructor and read through get-only properties. No constructor checks or copies its arguments,
 * so a caller's values, null included, reach readers unchanged.
 */
using System;
using System.Collections.Generic;

namespace DesktopConnector.Automation.Sdk.Proxies;

public sealed class SubscribeProjectValidation
{
    public SubscribeProjectValidation(
        IReadOnlyList<string> expectedRelativePaths,
        bool waitForInitialSyncCompletion
    )
    {
        // The list reference is stored as given rather than copied, so changes made through a
        // mutable list behind it remain visible here.
        ExpectedRelativePaths = expectedRelativePaths;
        WaitForInitialSyncCompletion = waitForInitialSyncCompletion;
    }

    public IReadOnlyList<string> ExpectedRelativePaths { get; }
    public bool WaitForInitialSyncCompletion { get; }
}

public sealed class WaitForDeleteFileValidation
{
    public WaitForDeleteFileValidation(bool validateLocalFileDeleted)
    {
        ValidateLocalFileDeleted = validateLocalFileDeleted;
    }

    public bool ValidateLocalFileDeleted { get; }
}

public sealed class WaitForMoveFileValidation
{
    /// <summary>
    /// Holds a single expected status, with the same shape as the folder variant below; keeping
    /// them as separate types stops one being passed where the other is expected.
    /// </summary>
    public WaitForMoveFileValidation(LocalFileSyncStatus expectedSyncStatus)
    {
        ExpectedSyncStatus = expectedSyncStatus;
    }

    public LocalFileSyncStatus ExpectedSyncStatus { get; }
}

public sealed class WaitForMoveFolderValidation
{
    public WaitForMoveFolderValidation(LocalFileSyncStatus expectedSyncStatus)
    {
        ExpectedSyncStatus = expectedSyncStatus;
    }

    public LocalFileSyncStatus ExpectedSyncStatus { get; }
}

public sealed class WaitForUpdateValidation
{
    public WaitForUpdateValidation(bool validateBytesNotTransferred)
    {
        ValidateBytesNotTransferred = validateBytesNotTransferred;
    }

    public bool ValidateBytesNotTransferred { get; }
}

public sealed class ScanForLocalChangesValidation
{
    public ScanForLocalChangesValidation(
        ScanForLocalChangesValidationOption validationOption,
        IReadOnlyList<LocalChangeExpectedResult> expectedMissingFilesOrFolders,
        IReadOnlyList<LocalChangeExpectedResult> excludedFiles
    )
    {
        // The option and both lists are stored independently, with no check that the lists are
        // non-null or share no entries.
        ValidationOption = validationOption;
        ExpectedMissingFilesOrFolders = expectedMissingFilesOrFolders;
        ExcludedFiles = excludedFiles;
    }

    public ScanForLocalChangesValidationOption ValidationOption { get; }
    public IReadOnlyList<LocalChangeExpectedResult> ExpectedMissingFilesOrFolders { get; }
    public IReadOnlyList<LocalChangeExpectedResult> ExcludedFiles { get; }
}

public sealed class AutomationFeatureFlags
{
    public AutomationFeatureFlags(
        IReadOnlyDictionary<
            string,
            string
        > flags
    )
    {
        // The dictionary is kept by reference, and every flag value is a raw string, so any
        // parsing into other types falls to whoever reads it.
        Flags = flags;
    }

    public IReadOnlyDictionary<
        string,
        string
    > Flags { get; }
}
