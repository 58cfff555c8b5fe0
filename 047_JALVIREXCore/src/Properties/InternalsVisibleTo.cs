using System.Runtime.CompilerServices;

// The cache diagnostics work on the core's internal cache managers.
[assembly: InternalsVisibleTo("JALVIREX.Caching.Diagnostics")]
