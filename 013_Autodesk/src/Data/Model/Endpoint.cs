namespace Autodesk.Data.Model
{
	/// <summary>
	/// Defines the endpoints used by the SDK. <see cref="AppSettings" /> stores the relevant endpoint locations, report bugs or feature suggestions to Autodesk team.
	/// </summary>
    public enum Endpoint
	{
        /// <summary>
        /// Endpoint used for testing and developing in the Cloud.
        /// </summary>
        Staging,
        /// <summary>
        /// Endpoint used for writing and runtime in the Cloud.
        /// </summary>
        Production,
        /// <summary>
        /// Endpoints used for testing and developing locally. This may be applicable if your instance of KPS is behind a VPN or firewall.
        /// </summary>
        Custom
    }
}
