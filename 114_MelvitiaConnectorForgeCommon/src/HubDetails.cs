/*
 * Wraps a hub entity from the A360 client as IHubDetails, reading most values live from its
 * attributes, links and relationships. Name, Owner and WipId are fixed at construction: Owner
 * wraps the given person in HubPerson, and WipId is decoded from the root folder attribute.
 * Edition checks compare case-insensitively against the edition constants.
 */
namespace Melvitia.Connector.Forge.Common
{
    using System;

    using Autodesk.A360.Client.Entities;
    using Autodesk.Extensions.Conversion;

    public class HubDetails : IHubDetails
    {
        internal const string EditionPersonal = "personal";
        public const string EditionDrive = "drive";
        internal const string EditionTeam = "business";
        
        private readonly Hub _hub;
        /// <summary>
        /// Name is copied once, so setting it does not change the wrapped hub's attribute.
        /// </summary>
        public string Name { get; set; }
        public string Id => this._hub.Id;
        public IHubPerson Owner { get; }
        public string WipId { get; }
        /// <summary>
        /// Yields null when the owner relationship carries no data.
        /// </summary>
        public string OwnerId => this._hub.Relationships.Owner.Data?.Id;
        public string Product => this._hub.Attributes.Product;
        public HubLinks Links => this._hub.Links;
        public string Prefix => this._hub.Attributes.Prefix;
        public string Edition => this._hub.Attributes.Edition;
        public bool IsPersonalEdition => IsEdition(EditionPersonal);
        public bool IsDriveEdition => IsEdition(EditionDrive);
        
        internal HubDetails(Hub hub, Person hubOwner)
        {
            _hub = hub;
            // A null owner leaves Owner null instead of wrapping it.
            Owner = hubOwner != null ? new HubPerson(hubOwner) : null;
            Name = hub.Attributes.Name;
            // Only a non-empty root folder is decoded; otherwise WipId stays null.
            if (!NullableReferenceTypesSupport.String.IsNullOrEmpty(_hub?.Attributes?.RootFolder))
            {
                WipId = SafeBase64.SafeUrlDecode_RFC6920(_hub.Attributes.RootFolder);
            }
        }

        private bool IsEdition(string edition)
        {
            // Ignores case, so an edition of "Drive" or "DRIVE" still counts as the drive edition.
            return Edition.Equals(edition, StringComparison.OrdinalIgnoreCase);
        }
    }
}
