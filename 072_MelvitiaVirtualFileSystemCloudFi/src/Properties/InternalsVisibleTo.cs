using System.Runtime.CompilerServices;

// The read-only scope and other helpers of the virtual file system are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.VirtualFileSystem.CloudFileApi.Tests")]
// The tray's tests join the engine's callbacks and lock manager to the tray's services.
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray.Tests")]
