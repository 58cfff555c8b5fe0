namespace Melvitia.Common.Contracts.Interfaces;

public interface IReferenceGraphStyler
{
    string GetEdgeLabel(ILocalFileEdge edge);

    string GetNodeLabel(ILocalFileVertex vertex);
}
