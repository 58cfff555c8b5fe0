namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// The bind context the shell passes with a parse request.
    /// </summary>
    public class ShellBindContext
    {
        public STGM Mode { get; internal set; }
    }
}
