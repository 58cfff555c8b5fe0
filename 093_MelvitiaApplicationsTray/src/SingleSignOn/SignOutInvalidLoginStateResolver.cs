namespace Melvitia.Applications.Tray.SingleSignOn
{
    /// <summary>
    /// Repairs an invalid login state by signing the session out; the web service's status notifier then
    /// tells the login manager, whose users ask the user to sign in again.
    /// </summary>
    internal sealed class SignOutInvalidLoginStateResolver : IInvalidLoginStateResolver
    {
        private readonly IManagedWebService _managedWebService;

        public SignOutInvalidLoginStateResolver(IManagedWebService managedWebService)
        {
            _managedWebService = managedWebService;
        }

        public void InvalidLoginStateResolver() => _managedWebService.LogOut();
    }
}
