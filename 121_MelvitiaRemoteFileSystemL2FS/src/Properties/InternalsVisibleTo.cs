using System.Runtime.CompilerServices;

// The permission mapping and the metadata envelope are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.RemoteFileSystem.L2FS.Tests")]
