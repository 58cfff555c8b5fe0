/*
 * Wraps a Forge item, exposing visibility, reservation details, URNs and its web view link on top
 * of the node wrapper.
 */
using Autodesk.Extensions;
using ForgeClient = Autodesk.Forge.Dm.Client;

namespace Melvitia.RemoteFileSystem.Forma.Server;
internal sealed class ItemWrapper : ForgeNodeEntityWrapper, IItem
{
    private readonly ForgeClient.Entities.Generic.Item _item;

    public ItemWrapper(ForgeClient.Entities.Generic.Item item) : base(item)
    {
        Check.IsNotNull(item, nameof(item));
        _item = item;
    }

    public bool Hidden => _item.Hidden;

    /// <summary>
    /// The tip version and both URNs are rewrapped through the extension methods on each property
    /// read, so each access allocates a new wrapper.
    /// </summary>
    public IVersion TipVersion => _item.TipVersion.ToIVersion();

    public IForgeDmUrn ParentFolderUrn => _item.ParentFolderUrn.ToIForgeDmUrn();

    public bool Reserved => _item.Reserved;

    public DateTimeOffset? ReservedTime => _item.ReservedTime;

    public string ReservedUserId => _item.ReservedUserId;

    public string ReservedUserName => _item.ReservedUserName;

    public IForgeDmUrn Urn => _item.Urn.ToIForgeDmUrn();

    public Uri WebView => _item.WebView;
}
