using System.Runtime.CompilerServices;

// The gRPC entry point and the implementation behind it are internal; their tests reach them.
[assembly: InternalsVisibleTo("DesktopConnector.Automation.Sdk.Server.Tests")]
// The server core registers, starts and stops the server with the engine.
[assembly: InternalsVisibleTo("Melvitia.Server.Core")]
// The tray's engine test starts it where the start stops under Mono.
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray.Tests")]
