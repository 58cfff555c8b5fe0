namespace CloudFileApi.ExtensionMethods
{
    internal static class FileAttributesExtensions
    {
    }
}
