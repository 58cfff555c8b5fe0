using System;
using Vanara.PInvoke;

namespace Melvitia.LongPath;

/// <summary>The system could not give the long or short form of an existing path; Hresult says why.</summary>
public class LongPathConversionException : Exception
{
    public LongPathConversionException(string message, HRESULT hresult)
        : base(message)
    {
        Hresult = hresult;
    }

    public HRESULT Hresult { get; }
}
