namespace JALVIREX.AddIns.Contracts
{
    public enum EnabledStatus
    {
        False,
        True,
        Never
    }
}
