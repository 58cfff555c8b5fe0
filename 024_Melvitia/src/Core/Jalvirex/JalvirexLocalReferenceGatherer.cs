/*
 * Builds a graph of local file references for one file by asking the JALVIREX API for its
 * references and turning each parent and child pair into vertices and edges. GetReferences sends a
 * fixed set of provider properties plus an optional Inventor project. It links the caller's
 * cancellation token to a JALVIREX operation token and turns non-Ok statuses into exceptions. Each
 * edge is tagged with AutoCAD Xref/DREF metadata. GetReferencesWithoutDuplication reuses that
 * graph, runs a topological sort from the root, and sets aside the edges the sort reports as
 * removed. GetSupportedExtensions merges the extensions declared by all configured providers.
 */
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Algorithms.Graphs;
using Autodesk.Extensions.Collections;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using JALVIREX.Client.SDK;
using JALVIREX.Service.Contracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core.Jalvirex;

/// <summary>
/// Holds only the API and logger from the constructor, so each call builds its graph from fresh
/// local collections.
/// </summary>
public class JalvirexLocalReferenceGatherer : ILocalReferenceGatherer
{
    private readonly IJalvirexApi jalvirexApi;
    private readonly ILogger _logger;

    /// <summary>
    /// Reference IDs starting with this prefix, compared case-insensitively, count as DREF; any
    /// other AutoCAD reference ID counts as an Xref.
    /// </summary>
    private const string DREF_REFID = "C3D";

    public JalvirexLocalReferenceGatherer(IJalvirexApi jalvirexApi, 
                                     ILogger logger)
    {
        this.jalvirexApi = jalvirexApi ?? throw new ArgumentNullException(nameof(jalvirexApi));
        // A null logger throws before CreateContextLogger is reached; otherwise log entries carry
        // this class name as context.
        _logger =  (logger?? throw new ArgumentNullException(nameof(logger)))
                   .CreateContextLogger(new[] { nameof(JalvirexLocalReferenceGatherer) });
    }

    /// <summary>
    /// Throws OperationCanceledException when the token is cancelled or JALVIREX reports Cancelled,
    /// and LocalReferenceGatheringException for any other non-Ok status.
    /// </summary>
    public ILocalReferenceGraph GetReferences(FilePath filePath, 
                                               bool recursive, 
                                               FilePath? inventorProject = null, 
                                               CancellationToken? cancellationToken = null)
    {
        // A set, so a file met both as a child and later as a parent is kept once if its vertices
        // compare equal.
        var vertices = new HashSet<ILocalFileVertex>();
        // A concurrent bag because the reference-count step below reads it from parallel
        // iterations.
        var localFileEdges = new ConcurrentBag<ILocalFileEdge>();

        var properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        if (inventorProject != null)
        {
            // The Inventor project key is sent only when a project file is supplied.
            properties.Add("Inventor.ProjectFile", inventorProject.Value);
        }

        // Invariant culture gives the strings "False" and "True" whatever the current culture is.
        properties.Add("AutoCAD.IncludeFontFiles", false.ToString(CultureInfo.InvariantCulture));
        properties.Add("AutoCAD.IncludeMaterialTextureFiles", false.ToString(CultureInfo.InvariantCulture));
        properties.Add("AutoCAD.MachineRegistryProductKey", "SOFTWARE\\Autodesk\\Melvitia\\JALVIREX\\Plugins\\Libraries\\RealDWG");
        properties.Add("AutoCAD.IncludeReferenceMetadata", true.ToString(CultureInfo.InvariantCulture));

        // Checking before the call means no JALVIREX operation is started for a token that is
        // already cancelled.
        cancellationToken?.ThrowIfCancellationRequested();
        var operationToken = new OperationCancellationToken
        {
            Id = Guid.NewGuid().ToString()
        };
        // Links the caller's token to this operation's ID, so cancelling during the call asks
        // JALVIREX to stop this operation.
        RegisterJalvirexCancellation(operationToken, cancellationToken);
        GetReferencesResults result;
        using (_logger.CreatePerformanceLog(LogType.Usage,
                                            Tags.Telemetry,
                                            ActivityKind.Internal,
                                            new[]
                                            {
                                                new KeyValuePair<string, string>("file.path", filePath.Value)
                                            },
                                            "JalvirexLocalReferenceGatherer.GetReferences"))
        {
            result = jalvirexApi.FileReferenceApi.GetReferences(filePath.Value,
                                                            properties,
                                                            operationToken,
                                                            recursive);
        }
        // Checked again so a cancellation that arrives while JALVIREX is finishing still surfaces
        // as OperationCanceledException.
        cancellationToken?.ThrowIfCancellationRequested();
        var resultStatus = result.Status;
        if (resultStatus.Code != StatusCode.Ok)
        {
            var errorMessage = resultStatus.Message;
            // A Cancelled status is raised the same way as token cancellation, so callers handle
            // both in one place.
            if (resultStatus.Code == StatusCode.Cancelled)
            {
                throw new OperationCanceledException(errorMessage);
            }
            throw new LocalReferenceGatheringException(errorMessage);
        }

        // Files whose gathering reported exception text; they still appear as vertices and are
        // returned with the graph.
        var filesWithExceptions = new Dictionary<FilePath, string>();

        foreach (var referenceMap in result.GetFileReferencesMap)
        {
            cancellationToken?.ThrowIfCancellationRequested();
            var parentPath = new FilePath(referenceMap.FileName);
            // The vertex is marked when its path equals the requested file, which is how the root
            // is found later.
            var parentFileVertex = new LocalFileVertex(parentPath, parentPath.Equals(filePath));
            vertices.Add(parentFileVertex); // Ensure that vertex in added even if it fails to gather references

            // Groups raw references by resolved path, so a child reached through two stored paths,
            // say a relative one and an absolute one, gets both.
            var referencesLookup = referenceMap.ReferenceResult.FileReferences
                                                .GroupBy(r => new FilePath(r.FullPath), r=>r)
                                                .ToDictionary(r => r.Key, r => r.ToArray());


            if (!string.IsNullOrEmpty(referenceMap.ReferenceResult.Exception))
            {
                filesWithExceptions[new FilePath(referenceMap.FileName)] = referenceMap.ReferenceResult.Exception;
            }

            // Lazy so the maps are built only for a parent with at least one composed reference,
            // and then once per parent; thread safety is off because only this loop reads them.
            Lazy<IReadOnlyDictionary<string, ImmutableHashSet<string>>> providerNameToRefIdsMap = new (() => CreateProviderNameToRefIdsMap(referenceMap), false);
            Lazy<ImmutableDictionary<string, ImmutableDictionary<string, string>>> refIdToMetadataMap = new (() => CreateRefIdToMetaDataMap(referenceMap.ReferenceResult.FileReferences), false);

            foreach (var composedFileReference in referenceMap.ReferenceResult.ComposedFileReferences)
            {
                cancellationToken?.ThrowIfCancellationRequested();
                var refPath = new FilePath(composedFileReference.FullPath);
                var childFileVertex = new LocalFileVertex(refPath, refPath.Equals(filePath));
                vertices.Add(childFileVertex);

                var refIdList = new List<string>();
                // The list holds StoredPath values and stays empty when no raw reference resolved
                // to this child's path.
                if (referencesLookup.TryGetValue(refPath, out var reference))
                {
                    refIdList.AddRange(reference.Select(r => r.StoredPath));
                }

                // ComposedRfId lists the underlying reference IDs that SetReferenceMetaData
                // classifies.
                var edge = new LocalFileEdge(parentFileVertex, childFileVertex, composedFileReference.RefId, refIdList);
                SetReferenceMetaData(edge, 
                                     providerNameToRefIdsMap.Value,
                                     composedFileReference.ComposedRfId,
                                     refIdToMetadataMap.Value);
                localFileEdges.Add(edge);
            }
        }

        // Each vertex's count is the number of edges where it is the parent; a file with three
        // composed references gets 3. Each iteration writes only its own vertex.
        Parallel.ForEach(new ConcurrentBag<ILocalFileVertex>(vertices),
            file =>
            {
                ((LocalFileVertex)file).ReferenceCount = localFileEdges.Count(edge => edge.Parent.Equals(file));
            });

        // First throws InvalidOperationException if no returned entry has the requested path.
        var root = (LocalFileVertex)vertices.First(vertex => vertex.Path.Equals(filePath));

        cancellationToken?.ThrowIfCancellationRequested();
        // No edges are removed here, so the removed-edge list is empty.
        return new LocalReferenceGraph(root, vertices, localFileEdges, Array.Empty<ILocalFileEdge>(), filesWithExceptions);
    }

    public ILocalReferenceGraph GetReferencesWithoutDuplication(FilePath filePath, 
                                                                bool recursive, 
                                                                FilePath? inventorProject = null, 
                                                                CancellationToken? cancellationToken = null)
    {
        // Reuses the full graph, then decides which edges to keep by comparing only file paths.
        ILocalReferenceGraph graph = GetReferences(filePath, recursive, inventorProject, cancellationToken);
        var circularGraph = new Graph<FilePath>();
        graph.Vertices.ForEach(v => circularGraph.AddVertex(v.Path));
        graph.Edges.ForEach(e => circularGraph.AddEdge(e.Parent.Path, e.Child.Path));

        var topologicalGraphSort = new TopologicalGraphSort<FilePath>(circularGraph);
        // Seeding the sort with the root limits the traversal to what the root reaches.
        topologicalGraphSort.Sort(new[] { filePath }); //initialize with root to reduce the number of items to go over

        var includedEdges = new List<ILocalFileEdge>();
        var emptyEdges = new List<ILocalFileEdge>();

        foreach (var edge in graph.Edges)
        {
            // Matches on parent and child paths, so every edge sharing a removed pair's paths goes
            // to emptyEdges. Each check scans the whole removed list.
            if (!topologicalGraphSort.RemovedEdges.Any(r => r.Parent.Equals(edge.Parent.Path) && r.Child.Equals(edge.Child.Path)))
            {
                includedEdges.Add(edge);
            }
            else
            {
                emptyEdges.Add(edge);
            }
        }

        // Vertices and root are kept unchanged; only the edges are split into kept and removed
        // sets.
        return new LocalReferenceGraph(graph.Root, graph.Vertices, includedEdges, emptyEdges);
    }

    private void RegisterJalvirexCancellation(OperationCancellationToken token, CancellationToken? cancellationToken)
    {
        if (cancellationToken != null)
        {
            // The callback runs when the caller's token is cancelled and cancels the JALVIREX
            // operation by its token.
            cancellationToken.Value.Register(() => jalvirexApi.CancelOperation(token));
        }
    }

    /// <summary>
    /// Maps each provider name, ignoring case, to the set of reference IDs it reported.
    /// ToDictionary throws if two names differ only by case.
    /// </summary>
    private static IReadOnlyDictionary<string, ImmutableHashSet<string>> CreateProviderNameToRefIdsMap(FileReferencesMap referenceMap)
        => referenceMap.ReferenceResult.FileReferenceProviderResults.ToDictionary(r => r.Name, 
                                                                                    r => r.FileReferences.Select(i => i.RefId)
                                                                                                         .ToImmutableHashSet(),
                                                                                    StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// A reference without metadata maps to an empty dictionary. Duplicate reference IDs, ignoring
    /// case, make ToImmutableDictionary throw.
    /// </summary>
    private static ImmutableDictionary<string, ImmutableDictionary<string, string>> CreateRefIdToMetaDataMap(FileReference[] references)
        => references.ToImmutableDictionary(r => r.RefId,
                                             r => r.Metadata?.ToImmutableDictionary(i => i.Key, i => i.Value, StringComparer.OrdinalIgnoreCase) 
                                                  ?? ImmutableDictionary.Create<string, string>(), 
                                             StringComparer.OrdinalIgnoreCase);


    private static void SetReferenceMetaData(LocalFileEdge edge,
                                              IReadOnlyDictionary<string, ImmutableHashSet<string>> providerNameToRefIdsMap,
                                              string[] referenceIds, 
                                              ImmutableDictionary<string, ImmutableDictionary<string, string>> refIdToMetadataMap)
    {
        const string AutoCadProjectName = "Autodesk AutoCAD® plugin for JALVIREX";
        // Only IDs reported by the AutoCAD plugin provider count; without that provider the edge
        // gets no properties.
        if (!providerNameToRefIdsMap.TryGetValue(AutoCadProjectName, out var allAcadReferences))
        {
            return; //shouldn't really happen
        }
        var acadEdgeType = GetAutoCadEdgeTypeForRefIds(referenceIds, allAcadReferences);
        //no plugin? no metadata either
        if (acadEdgeType == AutoCadEdgeType.None)
        {
            return;
        }
        // True for both Xref and Xref|Dref, so mixed edges also get an IsOverlay value when one is
        // available.
        if (acadEdgeType.HasFlag(AutoCadEdgeType.Xref))
        {
            var overlayValue = GetIsOverlay(referenceIds, allAcadReferences, refIdToMetadataMap);
            if (!string.IsNullOrEmpty(overlayValue))
            {
                edge.AddProperty("IsOverlay", overlayValue);
            }
        }
        edge.AddProperty("AutoCadEdgeType", acadEdgeType.ToString());
    }

    /// <summary>
    /// Returns whether the DREF link is overlay or not, or null if it is not available
    /// </summary>
    /// <param name="refIds"></param>
    /// <param name="allAcadReferences"></param>
    /// <param name="refIdToMetadataMap"></param>
    /// <returns></returns>
    private static string? GetIsOverlay(IEnumerable<string> refIds, ImmutableHashSet<string> allAcadReferences, ImmutableDictionary<string, ImmutableDictionary<string, string>> refIdToMetadataMap)
    {
        // Keeps AutoCAD IDs that are not DREF; for ["C3D_1", "X1"], with both from AutoCAD, this
        // gives ["X1"].
        var onlyXrefRefIds = refIds.Where(r => allAcadReferences.Contains(r)).ToList()
                                    .Where(r => !IsDref(r))
                                    .ToList();

        if(onlyXrefRefIds.Count == 0)
        {
            // With no Xref ID the result is the string "False", not null.
            return false.ToString(CultureInfo.InvariantCulture);
        }

        //if we have more than one, use the first one
        var refId = onlyXrefRefIds[0];
        var metadata = GetReferenceMetadata(refId, refIdToMetadataMap);

        // The stored string is returned as is. When the key is missing the result is null and
        // SetReferenceMetaData adds no IsOverlay property.
        if (metadata.TryGetValue("IsOverlay", out var isOverlay))
        {
            return isOverlay;
        }

        return null; //there might be DREF too
    }

    /// <summary>
    /// For AutoCAD IDs ["C3D_1", "X1"], two IDs with one DREF give Xref|Dref; ["X1"] gives Xref;
    /// ["C3D_1"] gives Dref; no AutoCAD IDs give None.
    /// </summary>
    private static AutoCadEdgeType GetAutoCadEdgeTypeForRefIds(IEnumerable<string> refIds, ImmutableHashSet<string> allAcadReferences)
    {
        var onlyAcadRefIds = refIds.Where(r => allAcadReferences.Contains(r)).ToList();
        var count = onlyAcadRefIds.Count;

        if (count == 0)
        {
            return AutoCadEdgeType.None;
        }

        var dRefsCount = onlyAcadRefIds.Where(r => IsDref(r)).ToList().Count;
        if (dRefsCount == 0)
        {
            return AutoCadEdgeType.Xref;
        }

        if (dRefsCount != count)
        {
            return AutoCadEdgeType.Xref | AutoCadEdgeType.Dref;
        }

        return AutoCadEdgeType.Dref;
    }

    /// <summary>
    /// The prefix test ignores case, so "c3d..." also counts as DREF.
    /// </summary>
    private static bool IsDref(string value) => value.StartsWith(DREF_REFID, StringComparison.OrdinalIgnoreCase);

    private static ImmutableDictionary<string, string> GetReferenceMetadata(string refId, ImmutableDictionary<string, ImmutableDictionary<string, string>> refIdToMetadataMap)
    {
        // A reference ID missing from the map gives empty metadata, so callers find no IsOverlay
        // key rather than failing.
        if(!refIdToMetadataMap.TryGetValue(refId, out ImmutableDictionary<string,string>? result))
        {
            //if for some reason we can't read the metadata, return empty dictionary
            return ImmutableDictionary.Create<string, string>();
        }

        return result;
    }

    public IEnumerable<string> GetSupportedExtensions()
    {
        var providers = GetAllProviders();
        var result = new List<string>();

        // A provider without FileReferences adds nothing. Distinct uses the default case-sensitive
        // comparer, so extensions that differ only by case are both kept.
        result.AddRange(providers.SelectMany(config => config.FileReferences?.SupportedExtensions.Value ?? Array.Empty<string>()).Distinct());

        // Wrapped so callers cannot change the returned list.
        return new ReadOnlyCollection<string>(result);
    }

    private IEnumerable<ProviderConfig> GetAllProviders()
    {
        try
        {
            return jalvirexApi.ConfigurationApi.GetAllProviders();
        }
        catch (Exception ex)
        {
            // Any failure from the configuration call is rethrown as the gatherer's own exception
            // type, with the original as inner exception.
            throw new LocalReferenceGatheringException("Failed to retrieve supported extensions from JALVIREX", ex);
        }
    }
}
