namespace JALVIREX.AddIns.Contracts
{
    public enum ProcessesType
    {
        Single,
        PerInstance
    }
}
