using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A property that a data source offers for its items, with how it is shown.</summary>
public interface IPropertyDefinition
{
    string Id { get; }

    string FormatString { get; }

    PropertyDataType ValueDataType { get; }

    PropertyDataType DisplayDataType { get; }

    bool IsVisible { get; }

    /// <summary>The ids of the properties whose values this one is computed from.</summary>
    IEnumerable<string> DerivedPropertyIds { get; }
}
