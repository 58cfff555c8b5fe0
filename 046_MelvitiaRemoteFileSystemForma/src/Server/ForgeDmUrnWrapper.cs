/*
 * Adapts a Forge data-management URN to IForgeDmUrn, rejecting null at construction and exposing
 * the URN only through its string form.
 */
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using ForgeClient = Autodesk.Forge.Dm.Client;

namespace Melvitia.RemoteFileSystem.Forma.Server;

internal sealed class ForgeDmUrnWrapper : IForgeDmUrn
{
    private readonly ForgeClient.ForgeDmUrn _forgeDmUrn;

    public ForgeDmUrnWrapper(ForgeClient.ForgeDmUrn forgeDmUrn)
    {
        Check.IsNotNull(forgeDmUrn, nameof(forgeDmUrn));
        _forgeDmUrn = forgeDmUrn;
    }

    public override string ToString()
    {
        return _forgeDmUrn.ToString();
    }
}
