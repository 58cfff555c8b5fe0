/*
 * Base for review-tree roots that have no local item behind them. It passes the base class a
 * mapping with a null source, so the origin path is null. The name, path and parent path are all
 * derived from the destination alone, for example the last segment for the name and the directory
 * part for the parent.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal abstract partial class VirtualRootIndicatorNode : ReviewUploadNode
    {
        private RelativePath _path;
        private readonly RelativePath _destinationPath;

        protected VirtualRootIndicatorNode(RelativePath destination)
            : base(new FileSystemMapping(null, destination))
        {
            _path = destination;
            _destinationPath = destination;
        }

        public override FileSystemName Name => PathMethods.GetFileName(_path);
        /// <summary>
        /// A destination without a directory part gives a null parent path value here.
        /// </summary>
        public override string ParentPathValue => PathMethods.GetDirectoryName(_path)?.Value;

        public override string PathValue => _destinationPath.Value;
    }
}
