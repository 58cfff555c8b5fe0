using System.Runtime.CompilerServices;

// The versioned contracts and their conversions are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.Server.Core.Tests")]
