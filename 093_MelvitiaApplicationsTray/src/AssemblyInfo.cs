using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion("17.1.0.16")]
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray.Tests")]
