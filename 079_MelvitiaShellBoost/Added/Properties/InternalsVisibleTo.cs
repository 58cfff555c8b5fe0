using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.ShellBoost.Tests")]
// The tray's tests read shell properties through ShellItemCommon with the tray's property definitions.
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray.Tests")]
