using Autodesk.Common.Logging;
using JALVIREX.Addins.Common.Utils;
using JALVIREX.Common.Contracts;

namespace JALVIREX.Addins.FileServices.Common.DbxUtils
{
    /// <summary>
    /// Makes the ObjectDBX engine loadable for the calling add-in: asks the shared components
    /// installer where the engine lives and puts that folder on the process PATH.
    /// </summary>
    public static class ObjectDbxResolverForCallingAssembly
    {
        public static void ResolveObjectDbx(IAppSettings appSettings, ILogger logger)
        {
            var sharedComponentsPath = new ASCManager(logger).GetSharedComponentsPathManaged();
            ProviderLoaderExtension.Instance.ResolveFolders(new[] { sharedComponentsPath }, false);
            logger.Log(LogType.Info, "ObjectDBX resolved from {SharedComponentsPath}", sharedComponentsPath);
        }
    }
}
