using System;
using System.IO;

namespace Autodesk.Http.Fluent
{
    /// <summary>
    /// Adds path fragments and query items, then says what the request carries.
    /// </summary>
    public interface IBuildQuery
    {
        /// <summary>Appends one path segment as given (not escaped).</summary>
        IBuildQuery AddPathFragment(string fragment);

        /// <summary>Appends a relative address (path, and query if any), such as a next-page link.</summary>
        IBuildQuery AddRelativeUrl(string relativeUrl);

        IBuildQuery QueryItem(string name, object value);

        IInvoke SendingNoBody { get; }

        IInvoke SendingJsonBody(object body);

        /// <summary>The stream is asked for again on each attempt.</summary>
        IInvoke SendingStreamBody(Func<Stream> streamGetter);
    }
}
