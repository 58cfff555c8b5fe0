using System;

namespace Melvitia.Common.Utilities;

public sealed class SystemWrapper : ISystem
{
    public DateTime DateTimeNow => DateTime.Now;

    public Uri CreateUri(string uriString, UriKind uriKind) => new Uri(uriString, uriKind);
}
