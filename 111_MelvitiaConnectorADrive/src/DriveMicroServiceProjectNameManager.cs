/*
 * Presents a drive as exactly one synthetic project named "Drive Project", identified by the urn
 * given at construction. Urn and title lookups match that single project case-insensitively and
 * return null for anything else. The backing folder is fetched from the WIP connection on first
 * request, then kept and also registered through Util.SetProjectFolder. Server paths are rewritten
 * to begin with the project title.
 */
using System;
using System.Linq;
using System.Threading;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Melvitia.Connector.Forge.Common;
using Melvitia.Connector.Forge.Common.Connections;
using Autodesk.Extensions;
using Autodesk.WipDm.Client.Entities;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;

namespace Melvitia.Connector.ADrive
{
    internal class DriveMicroServiceProjectNameManager : IProjectNameManager
    {
        private readonly IWipConnection _wipConnection;
        private readonly string _projectUrn;
        private readonly Item _projectItem;
        private Folder _projectFolder;
        private readonly bool _folderShareInServerPath;

        public DriveMicroServiceProjectNameManager(IWipConnection wipConnection, string projectUrn, bool folderShareInServerPath)
        {
            Check.IsNotNull(wipConnection, "wipConnection");
            Check.IsNotNullOrWhitespace(projectUrn, "projectUrn");

            _wipConnection = wipConnection;
            _folderShareInServerPath = folderShareInServerPath;
            _projectUrn = projectUrn;
            // Built once, with creation and modification times taken at construction. Rename,
            // delete and move are disabled, and its state marks it as a PROJECT source object.
            _projectItem = new Item(_projectUrn, "Drive Project", 
                new Autodesk.Common.IO.RelativePath("Drive Project"), DateTime.Now, DateTime.Now, true)
            {
                CanRename = false,
                CanDelete = false,
                CanMove = false,
                State = new[] { new StringProperty("SourceObjectType", "PROJECT") }
            };
        }

        public Folder GetFolderFromUrn(ExecutionContext executionContext, string projectUrn, CancellationToken cancellationToken)
        {
            if (!projectUrn.Equals(_projectUrn, StringComparison.OrdinalIgnoreCase))
                return null;

            if (_projectFolder != null)
                return _projectFolder;

            // Fetched only on the first matching call. Later calls return the stored folder even
            // if the cancellation token or request context is different.
            _projectFolder = _wipConnection.GetFolder(Autodesk.Extensions.Urn.FromString(projectUrn),
                executionContext.GetRequestId(), cancellationToken);

            Util.SetProjectFolder(_projectFolder);
            return _projectFolder;
        }

        public Item GetProjectItemFromUrn(string projectUrn, CancellationToken cancellationToken)
        {
            return projectUrn.Equals(_projectUrn, StringComparison.OrdinalIgnoreCase) ? _projectItem : null;
        }

        public string GetProjectTitleFromUrn(string projectUrn, CancellationToken cancellationToken)
        {
            return projectUrn.Equals(_projectUrn, StringComparison.OrdinalIgnoreCase) ? _projectItem.Name : null;
        }

        /// <summary>
        /// Wraps GetProjectUrnFromTitleIfExists and turns a missing title into an
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetProjectUrnFromTitle(string projectTitle, CancellationToken cancellationToken)
        {
            var urn = GetProjectUrnFromTitleIfExists(projectTitle, cancellationToken);
            if (urn == null)
            {
                throw new ArgumentOutOfRangeException("Invalid project title: " + projectTitle);
            }
            return urn;
        }

        public string GetProjectUrnFromTitleIfExists(string projectTitle, CancellationToken cancellationToken)
        {
            return projectTitle.Equals(_projectItem.Name, StringComparison.OrdinalIgnoreCase) ? _projectUrn : null;
        }

        public Item[] GetRootProjects(CancellationToken cancellationToken)
        {
            return new[] { _projectItem };
        }

        /// <summary>
        /// Splits the path on '/', drops the leading segments and prepends the title. For example,
        /// "/a/b/c/d/e" splits into "", "a", "b", "c", "d", "e". Skipping 3 leaves "c/d/e", which
        /// becomes "Drive Project/c/d/e". With the folder-share flag set, 4 are skipped, which
        /// gives "Drive Project/d/e".
        /// </summary>
        public string ReplaceProjectPathWithTitle(string path, CancellationToken cancellationToken)
        {
            string[] pathSegments = path.Split('/');

            int segmentToSkip = _folderShareInServerPath ? 4 : 3;
            var remainingSegments = pathSegments.Skip(segmentToSkip);
            string remainingPath = string.Join("/", remainingSegments);

            return _projectItem.Name + "/" + remainingPath;
        }
    }
}
