namespace Melvitia.Server.Core.Providers
{
	/// <summary>
	/// Whether a single sign-on session is required for an operation.
	/// </summary>
	public enum SsoRequirement
	{
		/// <summary>
		/// Single sign-on is required.
		/// </summary>
		Required = 0,

		/// <summary>
		/// Single sign-on is not required.
		/// </summary>
		NotRequired = 1
	}
}
