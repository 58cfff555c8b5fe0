namespace JALVIREX.AddIns.Contracts
{
    public interface IReferencesCfg
    {
        IStringsCfg FilteredExtensions { get; }
    }
}
