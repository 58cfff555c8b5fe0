using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.VirtualFileSystem.Shell.Tests")]
