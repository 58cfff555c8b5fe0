namespace Melvitia.Connector.Forge.Common
{
    using System;
    using System.Collections.Generic;
    using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;

    /// <summary>
    /// Configuration for the Forge Connector
    /// </summary>
    public class ForgeConnectorConfiguration
    {
        /// <summary>
        /// Gets or sets the connector permanent identifier.
        /// </summary>
        /// <value>The connector permanent identifier.</value>
        public string ConnectorPermanentId { get; set; }

        /// <summary>
        /// Gets or sets the name of the icon.
        /// </summary>
        /// <value>The name of the icon.</value>
        public string IconName { get; set; }

        /// <summary>
        /// Gets or sets the default request identifier prefix.
        /// </summary>
        /// <value>The default request identifier prefix.</value>
        public string DefaultRequestIdPrefix { get; set; }

        /// <summary>
        /// Gets or sets the hub edition filter.
        /// </summary>
        /// <value>The hub edition filter.</value>
        public HubEditions HubEditionFilter { get; set; }

        /// <summary>
        /// Gets or sets the hub filter.
        /// </summary>
        /// <value>The hub filter.</value>
        public Func<IEnumerable<IHubDetails>, IEnumerable<IHubDetails>> HubFilter { get; set; }

        /// <summary>
        /// Gets or sets the about link.
        /// </summary>
        /// <value>The about link.</value>
        public string AboutLink { get; set; }

        /// <summary>
        /// Gets or sets the name of the request identifier.
        /// </summary>
        /// <value>The name of the request identifier.</value>
        public string RequestIdName { get; set; }

        /// <summary>
        /// Trims the identifier unique identifier from request identifier.
        /// </summary>
        /// <param name="requestId">Request identifier.</param>
        /// <returns>Remove the GUID</returns>
        /// <remarks>Does not change <paramref name="requestId"/> if has no GUID or no request.</remarks>
        public static string TrimIdGuidFromRequestId(string requestId)
        {
            string trimmedRequestId = requestId;
            if (string.IsNullOrWhiteSpace(trimmedRequestId))
            {
                return trimmedRequestId;
            }

            int index = trimmedRequestId.LastIndexOf("ID-", StringComparison.InvariantCultureIgnoreCase);
            // A match at index 0 is left as it is, so a value that starts with "ID-" is returned
            // unchanged.
            if (index > 0)
            {
                trimmedRequestId = trimmedRequestId.Substring(0, index + 3);
            }

            return trimmedRequestId;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this connector can delete folders.
        /// </summary>
        /// <value><c>true</c> if this connector can delete folders; otherwise, <c>false</c>.</value>
        public bool CanDeleteFolders { get; set; }

        /// <summary>
        /// Gets or sets the single sign on retriever.
        /// </summary>
        /// <value>The single sign on retriever.</value>
        public Func<SingleSignOnInitializationSettings> SingleSignOnSettingsRetriever { get; set; }
    }
}
