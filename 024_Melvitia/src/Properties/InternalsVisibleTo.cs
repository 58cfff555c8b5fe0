using System.Runtime.CompilerServices;

// The tray program registers JalvirexApi in its composition root.
[assembly: InternalsVisibleTo("Melvitia.Applications.Tray")]
