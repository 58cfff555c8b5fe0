namespace Melvitia.Common.Contracts.Interfaces;

public enum InventorProjectResolverType
{
    COM,
    X86,
    Remote,
    UserSelection,
    WorkspacePath,
    WorkspacePathOrUserSelection,
    InventorActiveDocument,
}
