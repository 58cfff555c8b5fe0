// Stand-in for the framework's System.AddIn.Contract assembly: its name and version, unsigned.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]
