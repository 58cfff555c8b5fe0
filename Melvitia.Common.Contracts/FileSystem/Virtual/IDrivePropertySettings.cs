using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IDrivePropertySettings
{
    IEnumerable<string> DefaultNsePropertyDefinitions { get; }

    IEnumerable<PropertyDefinition> AvailablePropertyDefinitions { get; }
}
