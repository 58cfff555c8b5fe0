namespace JALVIREX.PresentationFramework.Common
{
    public enum MessageButton
    {
        OK,
        OKCancel,
        YesNoCancel,
        YesNo
    }
}
