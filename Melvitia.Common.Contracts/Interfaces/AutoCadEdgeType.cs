namespace Melvitia.Common.Contracts.Interfaces;

[System.Flags]
public enum AutoCadEdgeType
{
    None = 0,
    DWG = 1 << 0,
    Xref = 1 << 1,
    Block = 1 << 2,
    Unknown = 1 << 3,
    Dref = 1 << 4,
}
