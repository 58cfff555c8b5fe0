namespace JALVIREX.AddIns.Contracts
{
    public enum UpdateSupport
    {
        False,
        True
    }
}
