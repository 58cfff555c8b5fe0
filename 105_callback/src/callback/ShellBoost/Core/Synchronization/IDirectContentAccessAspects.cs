namespace callback.ShellBoost.Core.Synchronization
{
}
