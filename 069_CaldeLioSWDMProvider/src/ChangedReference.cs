namespace CaldeLio.SWDMProvider
{
	/// <summary>
	/// Pairs an old reference with the one replacing it; both default to an empty string, never
	/// null.
	/// </summary>
	public class ChangedReference 
	{
        /// <summary>
        /// Gets the original reference.
        /// </summary>
        /// <value>
        /// The original reference.
        /// </value>
		public string OriginalReference { get; set; } = string.Empty;
        /// <summary>
        /// Gets the new reference.
        /// </summary>
        /// <value>
        /// The new reference.
        /// </value>
		public string NewReference { get; set; } = string.Empty;
	}
}
