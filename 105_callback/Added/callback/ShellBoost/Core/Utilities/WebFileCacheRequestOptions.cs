namespace callback.ShellBoost.Core.Utilities
{
    public class WebFileCacheRequestOptions
    {
    }
}
