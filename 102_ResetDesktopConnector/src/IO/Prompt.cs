namespace ResetDesktopConnector.IO
{
    internal enum Prompt
    {
        Main,
        MainCondensed,
        FinalCheck,
        Continue
    }
}
