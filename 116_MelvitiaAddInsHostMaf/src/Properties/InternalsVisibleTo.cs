using System.Runtime.CompilerServices;

// The tests run the add-in utilities and the host-view conversions, which are internal.
[assembly: InternalsVisibleTo("Melvitia.AddIns.Host.Maf.Tests")]
// The tray program registers the add-in host classes in its composition root.
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray")]
// The tray's tests build the connector loader as the tray's registration does.
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray.Tests")]
