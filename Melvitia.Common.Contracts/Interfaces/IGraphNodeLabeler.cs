namespace Melvitia.Common.Contracts.Interfaces;

public interface IGraphNodeLabeler
{
    string GetLabel(ILocalFileVertex vertex);
}
