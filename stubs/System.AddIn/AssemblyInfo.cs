// Stand-in for the framework's System.AddIn assembly: its name and version, unsigned.
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion("4.0.0.0")]
// The add-in host program serves the add-in activator.
[assembly: InternalsVisibleTo("AddInProcess")]
