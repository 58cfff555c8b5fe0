namespace Melvitia.Applications.Tray.Updates
{
    public enum UpdateCheckResult
    {
        UpToDate = 0,

        //    The server has an older build version of the product than the client, so no updates are needed.
        //    This typically applies only to regression testing. Do nothing about this condition.
        ValidOlderVersion,

        //    Check completed. The server has a build version of the product that is higher than the client,
        //    so the product needs to be updated.
        UpdateRequired,

        /// <summary>
        /// The outcomes below are all non-success results of an update check.
        /// </summary>
        ForceOffline,
        NoInternetConnection,
        Error,
        /// <summary>
        /// The update metadata failed its signature check.
        /// </summary>
        SignatureValidationFailed
    }
}
