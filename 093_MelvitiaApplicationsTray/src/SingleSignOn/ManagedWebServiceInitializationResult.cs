/*
 * Outcome of managed web service initialization: continue, or the app must exit.
 */
namespace Melvitia.Applications.Tray.SingleSignOn
{
    internal enum ManagedWebServiceInitializationResult
    {
        SafeToContinue,
        RequiresExit
    }
}
