namespace Melvitia.Common.Contracts.Shell;

/// <summary>The ids of the host's commands that the shell's own verbs map to.</summary>
public sealed class CommandMap
{
    public CommandMap(string newFolderCommandId, string deleteCommandId, string renameCommandId, string navigateFolderCommandId)
    {
        NewFolderCommandId = newFolderCommandId;
        DeleteCommandId = deleteCommandId;
        RenameCommandId = renameCommandId;
        NavigateFolderCommandId = navigateFolderCommandId;
    }

    public string NewFolderCommandId { get; }

    public string DeleteCommandId { get; }

    public string RenameCommandId { get; }

    public string NavigateFolderCommandId { get; }
}
