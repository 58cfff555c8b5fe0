namespace Melvitia.RemoteFileSystem.Forma.Server;

/// <summary>A data-management URN; its text is <see cref="object.ToString"/>.</summary>
internal interface IForgeDmUrn
{
}
