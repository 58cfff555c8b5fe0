using JALVIREX.DbxUtils.Contracts;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

/// <summary>
/// Puts the folder of the Inventor file services (and the engine libraries deployed with them) first
/// on the process PATH for the scope, and puts the previous PATH back when the scope is disposed.
/// </summary>
internal sealed class PathEnvironmentScope : IPathEnvironmentScope
{
    public IDisposable BeginScope()
    {
        var previous = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
        var folder = Path.GetDirectoryName(typeof(JALVIREX.AddIns.FileServices.Inventor.InventorUtils).Assembly.Location);
        Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + previous);
        return new Scope(previous);
    }

    private sealed class Scope : IDisposable
    {
        private readonly string _previous;

        public Scope(string previous) => _previous = previous;

        public void Dispose() => Environment.SetEnvironmentVariable("PATH", _previous);
    }
}
