namespace Autodesk.Http
{
    /// <summary>
    /// The parts of a service address. Path may carry a query of its own; it is dropped in favour of Query.
    /// </summary>
    public sealed class UriFragment
    {
        public string Scheme { get; set; } = "https";

        public string Host { get; set; }

        public string Path { get; set; }

        public string Query { get; set; }
    }
}
