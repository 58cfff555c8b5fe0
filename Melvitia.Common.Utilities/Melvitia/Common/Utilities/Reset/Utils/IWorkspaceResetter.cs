namespace Melvitia.Common.Utilities.Reset.Utils;

public interface IWorkspaceResetter
{
    WorkspaceResetterResult RunWorkspaceReset();
}
