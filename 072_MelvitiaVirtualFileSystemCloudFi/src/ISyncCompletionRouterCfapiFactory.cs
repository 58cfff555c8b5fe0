namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Creates the router that applies a drive's sync completions to its placeholders.
    /// </summary>
    internal interface ISyncCompletionRouterCfapiFactory
    {
        SyncCompletionRouterCfapi CreateRouter();
    }
}
