using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions.Collections;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILocalReferenceGatherer
{
    ILocalReferenceGraph GetReferences(FilePath filePath, bool recursive, FilePath? inventorProject = null, CancellationToken? cancellationToken = null);

    ILocalReferenceGraph GetReferencesWithoutDuplication(FilePath filePath, bool recursive, FilePath? inventorProject = null, CancellationToken? cancellationToken = null);

    IEnumerable<string> GetSupportedExtensions();
}
