using System;

namespace Melvitia.Common.Utilities;

/// <summary>Clock and URI creation behind an interface, so callers can be tested.</summary>
public interface ISystem
{
    DateTime DateTimeNow { get; }

    Uri CreateUri(string uriString, UriKind uriKind);
}
