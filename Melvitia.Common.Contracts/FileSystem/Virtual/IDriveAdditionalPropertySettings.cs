using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IDriveAdditionalPropertySettings
{
    IEnumerable<string> DefaultApiPropertyDefinitions { get; }

    IEnumerable<string> DefaultNsePropertyDefinitions { get; }

    IEnumerable<PropertyDefinition> AvailablePropertyDefinitions { get; }
}
