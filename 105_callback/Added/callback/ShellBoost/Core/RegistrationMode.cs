namespace callback.ShellBoost.Core
{
    public enum RegistrationMode
    {
        None = 0,
        User = 1,
        rmPerUser = 1,
        Machine = 2,
        rmAllUsers = 2,
    }
}
