using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.Server.Core.Tests")]
