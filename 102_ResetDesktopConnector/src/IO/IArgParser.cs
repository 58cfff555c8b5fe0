namespace ResetDesktopConnector.IO
{
    internal interface IArgParser
    {
        Args ParseArgs(string[] args);
    }
}
