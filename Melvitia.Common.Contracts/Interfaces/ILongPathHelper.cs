using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILongPathHelper
{
    string GetShortPath(string path);
    string GetLongPath(string path);
    bool TryGetLongPath(string path, [NotNullWhen(true)] out string? longPath);
}
