/*
 * Builds an ILocalFileGraph from vertices, edges, a status map per vertex, a vertex filter
 * predicate, and localized errors to carry along.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    interface IGraphFactory
    {
        ILocalFileGraph CreateGraph(
            IEnumerable<FilePath> vertices,
            IEnumerable<LocalFileEdge> edges,
            Dictionary<FilePath, VertexStatus> statusMap,
            Func<FilePath, bool> filterVertex,
            IEnumerable<string> localizedErrors);
    }
}
