namespace Melvitia.Server.Core.Configuration
{
	/// <summary>
	/// Interface to represent a file in a data source.
	/// </summary>
	public interface IItem
	{
		/// <summary>
		/// Gets the unique ID of the item.
		/// </summary>
		string Id { get; }
	}
}
