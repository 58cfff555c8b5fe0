using System.Runtime.CompilerServices;

// The engine's filters, stores and subscription storage are internal; their tests reach them.
[assembly: InternalsVisibleTo("Melvitia.Core.Tests")]
// The automation server drives subscriptions through the internal IAutomationSubscriptionManager.
[assembly: InternalsVisibleTo("DesktopConnector.Automation.Sdk.Server")]
// The tray program uses and registers the core's internal types.
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray")]
// The automation server's tests build it with the core's local-scan troubleshooting source.
[assembly: InternalsVisibleTo("DesktopConnector.Automation.Sdk.Server.Tests")]
// The tray's tests join the core's lock tracker to the tray's automation notifications.
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray.Tests")]
