using JALVIREX.Core.Contracts;

namespace JALVIREX.AddIns.Contracts
{
    public interface IReferencesCfg : ICfgBase
    {
        IStringsCfg FilteredExtensions { get; }
    }
}
