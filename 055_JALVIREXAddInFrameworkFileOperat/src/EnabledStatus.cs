namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// Each provider type, e.g. reference provider has a enabled status. That is used
    /// to disable the usage of a specific provider type per app instance.
    /// In other words you can create two instances from one provider. One is using
    /// only the reference service and the second instance only using the property service.
    /// </summary>
    public enum EnabledStatus
    {
        /// <summary>
        /// The service is disabled.
        /// </summary>
        False,

        /// <summary>
        /// THe service is enabled.
        /// </summary>
        True,

        /// <summary>
        /// The service cannot be enabled. If the <see cref="BoolCfg.ReadOnly"/> is true then the value is NEVER and that can
        /// not be changed.
        /// </summary>
        Never
    }
}
