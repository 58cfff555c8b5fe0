namespace JALVIREX.PresentationFramework.Common
{
    public enum MessageIcon
    {
        None,
        Error,
        Question,
        Exclamation,
        Information
    }
}
