using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// Makes the reference graphs of the upload wizard.
    /// </summary>
    internal sealed class LocalFileGraphFactory : IGraphFactory
    {
        public ILocalFileGraph CreateGraph(
            IEnumerable<FilePath> vertices,
            IEnumerable<LocalFileEdge> edges,
            Dictionary<FilePath, VertexStatus> statusMap,
            Func<FilePath, bool> filterVertex,
            IEnumerable<string> localizedErrors)
        {
            return new LocalFileGraph(vertices, edges, statusMap, filterVertex, localizedErrors);
        }
    }
}
