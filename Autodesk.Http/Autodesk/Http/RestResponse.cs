namespace Autodesk.Http
{
    /// <summary>
    /// Base of the responses that an <see cref="Fluent.Implementation.ErrorResponseMarshaller{T}"/> fills in.
    /// </summary>
    public class RestResponse
    {
    }
}
