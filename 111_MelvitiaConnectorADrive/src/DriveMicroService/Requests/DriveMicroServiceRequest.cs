namespace Melvitia.Connector.ADrive.DriveMicroService.Requests
{
    /// <summary>
    /// A call to the drive service; the drive-info call needs nothing more than the endpoint.
    /// </summary>
    internal class DriveMicroServiceRequest
    {
    }
}
