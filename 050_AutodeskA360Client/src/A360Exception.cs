using System;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization;
using Autodesk.Extensions;
using Autodesk.Http.Fluent.Implementation;

namespace Autodesk.A360.Client
{
    /// <summary>
    ///     A360 Client Exception type. Will be thrown as a result
    ///     of a non-successfull request.
    /// </summary>
    [Serializable]
    public class A360Exception : FluentRestException
    {
        /// <summary>
        ///     Gets the error document.
        /// </summary>
        public A360Errors A360Errors { get; }

        /// <summary>
        ///     Constructor. Called on non-successfull request errors with a valid error response.
        /// </summary>
        /// <param name="input">The raw response message.</param>
        /// <param name="error">The error content.</param>
        public A360Exception(A360Errors error, HttpResponseMessage input)
            : base(input, GetFirstErrorString(error), GetFirstErrorSummary(error))
        {
            A360Errors = error;
        }

        /// <summary>
        ///     Construtor. Called on non-successfull request errors with no valid error response.
        /// </summary>
        /// <param name="input">The raw response message.</param>
        /// <param name="message">Error string.</param>
        public A360Exception(HttpResponseMessage input, string message) : base(input, message)
        {
            A360Errors = default;
        }

        /// <summary>
        ///     Constructor. Called on non-successfull request errors with no valid error response
        ///     but with additional exception details.
        /// </summary>
        /// <param name="input">The raw response message.</param>
        /// <param name="message">Error string.</param>
        /// <param name="innerException">External exception.</param>
        public A360Exception(HttpResponseMessage input, string message, Exception innerException)
            : base(input, message, innerException)
        {
            A360Errors = default;
        }

        /// <summary>
        ///     Deserialization constructor. Derserializes <see cref="A360Errors" />
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Serialization context.</param>
        protected A360Exception(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Check.IsNotNull(info, nameof(info));

            // The key must match the one written in GetObjectData, or deserialization fails to
            // find the value.
            A360Errors = (A360Errors) info.GetValue(nameof(A360Error), typeof(A360Errors));
        }

        /// <summary>
        ///     Serialization callback. See also <see cref="ISerializable.GetObjectData" />.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Serialization context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Check.IsNotNull(info, nameof(info));

            // Stored under the name A360Error, not A360Errors; both methods use the same name, so
            // they stay in step.
            info.AddValue(nameof(A360Error), A360Errors);

            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Null-conditionals let a missing document or an empty error list fall through to the
        /// defaults below.
        /// </summary>
        private static A360Error GetFirstError(A360Errors errors) => errors?.Errors?.FirstOrDefault();

        private static string GetFirstErrorString(A360Errors errors)
        {
            // Only the first error drives the message; the rest stay reachable through A360Errors.
            return GetFirstError(errors)?.ToString() ?? "No error content";
        }

        private static string GetFirstErrorSummary(A360Errors errors)
        {
            // The summary is null when there is no first error.
            return GetFirstError(errors)?.Code;
        }
    }
}
