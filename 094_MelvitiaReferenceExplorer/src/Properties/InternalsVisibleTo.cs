using System.Runtime.CompilerServices;

// The view models and stylers are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.ReferenceExplorer.Tests")]
