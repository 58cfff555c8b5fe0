using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.Contracts
{
    public interface IProviderPropertyCfg : IProviderProperty
    {
        string Value { get; }
    }
}
