using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.Server.Core.Tests")]
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray.Tests")]
