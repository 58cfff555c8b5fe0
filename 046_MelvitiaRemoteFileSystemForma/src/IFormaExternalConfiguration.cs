/*
 * Supplies the service base URI and the host prefix used for project addresses.
 */
using System;

namespace Melvitia.RemoteFileSystem.Forma
{
    public interface IFormaExternalConfiguration
    {
        Uri BasePath { get; }
        string AccProjectHostPrefix { get; }
    }
}
