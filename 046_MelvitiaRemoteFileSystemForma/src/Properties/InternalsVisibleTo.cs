using System.Runtime.CompilerServices;

// The remote file system and its factory are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.RemoteFileSystem.Forma.Tests")]
