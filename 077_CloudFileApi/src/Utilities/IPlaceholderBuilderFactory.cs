namespace CloudFileApi.Utilities;

/// <summary>Creates placeholder builders.</summary>
public interface IPlaceholderBuilderFactory
{
    IPlaceholderBuilder CreatePlaceholderBuilder();
}
