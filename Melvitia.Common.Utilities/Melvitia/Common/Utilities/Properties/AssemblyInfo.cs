using System.Runtime.CompilerServices;

// The pipe wrappers are internal; the cloud files part creates them.
[assembly: InternalsVisibleTo("CloudFileApi")]
