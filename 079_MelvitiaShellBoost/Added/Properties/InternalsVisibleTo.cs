using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.ShellBoost.Tests")]
