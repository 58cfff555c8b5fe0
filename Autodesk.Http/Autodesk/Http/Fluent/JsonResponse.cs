namespace Autodesk.Http.Fluent
{
    /// <summary>
    /// A successful response's body, read by a <see cref="Implementation.JsonResponseMarshaller{T}"/>.
    /// </summary>
    public sealed class JsonResponse<T>
    {
        public T Body { get; set; }
    }
}
