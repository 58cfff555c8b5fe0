using System.Runtime.CompilerServices;

// The composition root and the start's services are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray.Tests")]
