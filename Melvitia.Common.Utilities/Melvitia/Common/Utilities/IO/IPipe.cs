namespace Melvitia.Common.Utilities.IO;

public interface IPipe
{
    IPipeWriter Writer { get; }

    IPipeReader Reader { get; }
}
