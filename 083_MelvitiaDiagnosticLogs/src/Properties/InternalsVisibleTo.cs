using System.Runtime.CompilerServices;

// The collectors and the zip creator are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.DiagnosticLogs.Tests")]
