namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>An icon given either as image bytes or as a file.</summary>
public interface IIcon
{
    byte[] Content { get; }

    IIconFile File { get; }
}
