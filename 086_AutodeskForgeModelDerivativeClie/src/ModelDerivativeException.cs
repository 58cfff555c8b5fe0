using System;
using System.Net.Http;
using System.Runtime.Serialization;
using Autodesk.Http.Fluent.Implementation;

namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    ///     Exception thrown if there is an issue while interacting with the Model Derivative service.
    /// </summary>
    [Serializable]
    public class ModelDerivativeException : FluentRestException
    {
        /// <summary>
        ///     Creates an instance of the <see cref="ModelDerivativeException" />.
        /// </summary>
        /// <param name="input">Causing <see cref="HttpResponseMessage" />.</param>
        /// <param name="message">Contextual <see cref="Exception.Message" />.</param>
        /// <param name="errorSummary">Troubleshooting summary returned by the service.</param>
        public ModelDerivativeException(HttpResponseMessage input, string message, string errorSummary)
            : base(input, message, errorSummary)
        {
        }

        /// <summary>
        ///     Creates an instance of the <see cref="ModelDerivativeException" />.
        /// </summary>
        /// <param name="input">Causing <see cref="HttpResponseMessage" />.</param>
        /// <param name="message">Contextual <see cref="Exception.Message" />.</param>
        /// <param name="innerException">Wrapped <see cref="Exception.InnerException" />.</param>
        public ModelDerivativeException(HttpResponseMessage input, string message, Exception innerException) :
            base(input, message, innerException)
        {
        }

        /// <summary>
        ///     Constructor to support serialization.
        /// </summary>
        protected ModelDerivativeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
