/*
 * Supplies the base URI used for Activity Service requests.
 */
using System;

namespace Melvitia.RemoteFileSystem.Forma.ActivityService
{
    public interface IActivityServiceExternalConfiguration
    {
        Uri BasePath { get; }
    }
}
