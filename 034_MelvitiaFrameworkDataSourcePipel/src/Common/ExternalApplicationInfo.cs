using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
	/// <summary>
	/// Identifies an external application controlling the drive.
	/// This can be useful for DataSourceProviders because the core,
	/// which has the original calling context, removes that context when
	/// calling the DataSourceProvider.  With this information
	/// a provider will be able to understand the true context when 
	/// doing work, which may be different because we are executing
	/// in the core, than we would ordinarily if we were being executed directly
	/// from the external application.
	/// </summary>
	[Serializable]
	public struct ExternalApplicationInfo
	{
		/// <summary>
		/// Properties have private setters, so values can only be set through this constructor or
		/// come from default(ExternalApplicationInfo).
		/// </summary>
		public ExternalApplicationInfo(
			int externalApplicationId,
			string externalApplicationName,
			string externalApplicationAlternativeName,
            string externalApplicationVersion,
            string externalApplicationBitness)
		{
			ExternalApplicationId = externalApplicationId;
			ExternalApplicationName = externalApplicationName;
			ExternalApplicationAlternativeName = externalApplicationAlternativeName;
		    ExternalApplicationVersion = externalApplicationVersion;
		    ExternalApplicationBitness = externalApplicationBitness;
		}

		/// <summary>
		/// An ID which can be used to identify the open "Document" on the specific
		/// external application.
		/// </summary>
		public int ExternalApplicationId { get; private set; }

		/// <summary>
		/// The name of the external application.
		/// For example, "X-Cube"
		/// </summary>
		public string ExternalApplicationName { get; private set; }

		/// <summary>
		/// An alternative name to use if an alternative name is needed to
		/// present during File Save/Open operations.  For example, if
		/// an add-in for an application exists, the main app and the add-in
		/// need to share Sharepoint Library Attachments.  To do that, they both
		/// need to present as the same external application.
		/// </summary>
		public string ExternalApplicationAlternativeName { get; private set; }

        /// <summary>
        /// The specific version of the external application.
        /// Ex. "10.8.5000.800.54"
        /// </summary>
        public string ExternalApplicationVersion { get; private set; }

        /// <summary>
        /// The bitness of the external application.
        /// Example: "Win32" or "Win64"
        /// </summary>
        public string ExternalApplicationBitness { get; private set; }
    }
}
