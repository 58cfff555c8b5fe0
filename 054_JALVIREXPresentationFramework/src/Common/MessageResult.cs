namespace JALVIREX.PresentationFramework.Common
{
    public enum MessageResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
