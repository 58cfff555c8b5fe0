using System.Runtime.CompilerServices;

// The read-only scope and other helpers of the virtual file system are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.VirtualFileSystem.CloudFileApi.Tests")]
