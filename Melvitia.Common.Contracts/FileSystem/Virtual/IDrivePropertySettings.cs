using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IDrivePropertySettings
{
    IEnumerable<string> DefaultNsePropertyDefinitions { get; }

    IEnumerable<string> DefaultApiPropertyDefinitions { get; }

    IEnumerable<PropertyDefinition> AvailablePropertyDefinitions { get; }
}
