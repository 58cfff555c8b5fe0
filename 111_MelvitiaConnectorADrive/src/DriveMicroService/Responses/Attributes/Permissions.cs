using System;

namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
    /// <summary>
    /// What a user may do with a shared item; the service lists them by name.
    /// </summary>
    [Flags]
    internal enum Permissions
    {
        None = 0,
        Browse = 1,
        View = 2,
        Read = 4,
        Write = 8
    }
}
