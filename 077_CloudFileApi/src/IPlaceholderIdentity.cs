using Autodesk.Extensions;

namespace CloudFileApi;

/// <summary>The identity blob stored with a placeholder.</summary>
public interface IPlaceholderIdentity
{
    byte[] ToByteArray();
}
