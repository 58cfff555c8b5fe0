using System.Runtime.CompilerServices;

// The cache diagnostics work on the core's internal cache managers.
[assembly: InternalsVisibleTo("JALVIREX.Caching.Diagnostics")]

// The service converters hand on the references' Path.
[assembly: InternalsVisibleTo("JALVIREX.Core.Extensions")]
