using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using JALVIREX.Client.SDK;
using JALVIREX.Service.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Core.Jalvirex;

/// <summary>
/// Rewrites a file's references through the file-operation host, as <see cref="JalvirexLocalReferenceGatherer"/>
/// reads them. Each reference names the absolute path its target will have, so the file's own
/// destination does not change what is written.
/// </summary>
public class JalvirexLocalReferenceUpdater : ILocalReferenceUpdater
{
    private readonly IJalvirexApi jalvirexApi;

    public JalvirexLocalReferenceUpdater(IJalvirexApi jalvirexApi)
    {
        this.jalvirexApi = jalvirexApi ?? throw new ArgumentNullException(nameof(jalvirexApi));
    }

    public bool UpdateReferences(FilePath file, FilePath destinationPath, IEnumerable<LocalReference> references, FilePath? inventorProjectFile)
    {
        var properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (inventorProjectFile != null)
        {
            properties.Add("Inventor.ProjectFile", inventorProjectFile.Value);
        }

        var referencesIn = references.Select(r => new FileReferenceIn { RefId = r.ReferenceId, Path = r.Path.Value }).ToArray();
        var result = jalvirexApi.FileReferenceApi.UpdateFileReferences(file.Value, referencesIn, properties);
        return result.Success && !result.ProviderFailureOccurred;
    }
}
