using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.Server.WorkspaceMonitor.Tests")]
