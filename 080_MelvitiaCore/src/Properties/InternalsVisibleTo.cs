using System.Runtime.CompilerServices;

// The engine's filters, stores and subscription storage are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.Core.Tests")]
