/*
 * Declares a hub's identity, owner, product, links, prefix and edition flags, with Name the only
 * settable member. It also declares the owner's first and last name.
 */
using Autodesk.A360.Client.Entities;

namespace Melvitia.Connector.Forge.Common
{
    public interface IHubDetails
    {
        string Name { get; set; }
        string Id { get; }
        IHubPerson Owner { get; }
        string OwnerId { get; }
        string WipId { get; }
        string Product { get; }
        HubLinks Links { get; }
        string Prefix { get; }
        string Edition { get; }
        bool IsPersonalEdition { get; }
        bool IsDriveEdition { get; }
    }

    public interface IHubPerson
    {
        string FirstName { get; }
        string LastName { get; }
    }
}
