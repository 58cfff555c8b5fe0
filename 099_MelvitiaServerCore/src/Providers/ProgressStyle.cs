namespace Melvitia.Server.Core.Providers
{
	/// <summary>
	/// The style in which progress is shown.
	/// </summary>
	public enum ProgressStyle
	{
		/// <summary>
		/// Normal progress.
		/// </summary>
		Normal = 0,

		/// <summary>
		/// Progress shown on demand.
		/// </summary>
		OnDemand = 1,

		/// <summary>
		/// Application modal progress.
		/// </summary>
		ApplicationModal = 2
	}
}
