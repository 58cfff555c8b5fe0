namespace Melvitia.Applications.Tray.SingleSignOn
{
    internal interface IManagedWebServiceInitializer
    {
        /// <summary>
        /// Don't attempt to initialize return value more than once, or it'll throw.
        /// </summary>
        ManagedWebServiceInitializationResult InitializeWithErrorHandling();
    }
}
