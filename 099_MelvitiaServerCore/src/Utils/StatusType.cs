namespace Melvitia.Server.Core.Utils
{
    /// <summary>
    /// Outcome of starting the host's dependent Windows services. The values from -2 to 4 are the
    /// exit codes of AdminServices.exe (071), which the caller casts directly; the others are set
    /// by the caller itself.
    /// </summary>
    public enum StatusType
    {
        BadArguments = -2,
        Error = -1,
        NoActionRequired = 0,
        ServicesChanged = 1,
        CancelledNonUac = 2,
        CancelledUac = 3,
        CannotElevateToAdmin = 4,
        Unknown = 100,
        Exception = 101,
        AdminServicesExeFailed = 102,
        Timeout = 103
    }
}
