namespace Melvitia.Server.Core.Service.DesktopConnectorService
{
	/// <summary>
	/// Defined DesktopConnectorService exceptions.
	/// </summary>
	public static class DesktopConnectorServiceExceptions
	{
		/// <summary>
		/// The expected exception source
		/// </summary>
		public const string ExpectedExceptionSource = "DesktopConnectorService";

		/// <summary>
		/// Error codes in DesktopConnectorService.
		/// </summary>
		public static class ErrorCode
		{
			/// <summary>
			/// UnsupportedMinorVersion error code.
			/// </summary>
			public const string UnsupportedMinorVersion = "UnsupportedMinorVersion";

			/// <summary>
			/// FailedToStartWebService error code
			/// </summary>
			public const string FailedToStartWebService = "FailedToStartWebService";
		}
	}
}
