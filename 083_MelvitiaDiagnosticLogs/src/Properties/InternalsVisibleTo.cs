using System.Runtime.CompilerServices;

// The collectors and the zip creator are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.DiagnosticLogs.Tests")]
// The tray program registers the diagnostic log classes in its composition root.
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray")]
