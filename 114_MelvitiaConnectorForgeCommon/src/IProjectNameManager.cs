using System.Threading;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.WipDm.Client.Entities;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;

namespace Melvitia.Connector.Forge.Common
{
    /// <summary>
    /// Gets project names and project folders from URNs and titles.
    /// </summary>
    public interface IProjectNameManager
    {
        string ReplaceProjectPathWithTitle(string path, CancellationToken cancellationToken);

        string GetProjectTitleFromUrn(string projectUrn, CancellationToken cancellationToken);

        Folder GetFolderFromUrn(ExecutionContext executionContext, string projectUrn, CancellationToken cancellationToken);

        Item GetProjectItemFromUrn(string projectUrn, CancellationToken cancellationToken);

        string GetProjectUrnFromTitle(string projectTitle, CancellationToken cancellationToken);

        string GetProjectUrnFromTitleIfExists(string projectTitle, CancellationToken cancellationToken);

        Item[] GetRootProjects(CancellationToken cancellationToken);
    }
}
