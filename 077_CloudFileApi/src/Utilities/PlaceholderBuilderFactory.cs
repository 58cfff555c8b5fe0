/*
 * Each call returns a fresh PlaceholderBuilder, which the caller must dispose.
 */
namespace CloudFileApi.Utilities;

internal sealed class PlaceholderBuilderFactory : IPlaceholderBuilderFactory
{
    public IPlaceholderBuilder CreatePlaceholderBuilder()
    {
        return new PlaceholderBuilder();
    }
}
