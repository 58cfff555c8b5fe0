using Autodesk.Http.Fluent.Implementation;
using System;
using System.Net.Http;
using System.Runtime.Serialization;

namespace Autodesk.FileTransfer.Client
{
	/// <summary>
	/// Exception specifically thrown for service API errors.
	/// Possible exceptions for these endpoints are listed in docstring preceding
	/// <see cref="IServiceApi"/>
	/// </summary>
	[Serializable]
	public abstract class ServiceApiException : FluentRestException
	{
		/// <summary>
		/// Name of the service that this exception is coming from (i.e. S3, OSS, FileTransferService)
		/// </summary>
		public abstract string ServiceName { get;  }

		/// <summary>
		/// Gets an error code to be used for measuring the different types of errors the service is encountering.
		/// This is an internal error code only to be used by the system to monitor exceptions.  This error code will
		/// not be exposed to the client.
		/// For different services, it more specifically points to the type of response we get from the service request.
		/// For example:
		/// For S3 specifically, error code will be the string representation of the S3 exception,
		/// for FTS we can expect to see the specific error code that the service returned such as POL102.
		/// </summary>
		public abstract string InternalErrorCode { get; }

		/// <summary>
		/// The message is passed through to FluentRestException together with the HTTP response.
		/// Derived classes add the service name and the error code.
		/// </summary>
		protected ServiceApiException(HttpResponseMessage input, string message)
			: base(input, message) { }

		protected ServiceApiException(HttpResponseMessage input, string message, Exception innerException) : base(input, message, innerException) { }

		/// <summary>
		/// Serialization constructor, required because the type is marked Serializable.
		/// </summary>
		protected ServiceApiException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
