namespace Autodesk.Http.Fluent
{
    /// <summary>
    /// What extension methods build on: starting a named request.
    /// </summary>
    public interface IExtendableFluentRestClient
    {
        ISelectMethod BuildRequest(string requestName);
    }
}
