using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion("17.1.0.16")]
