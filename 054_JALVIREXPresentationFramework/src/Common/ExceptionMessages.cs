namespace JALVIREX.PresentationFramework.Common
{
    /// <summary>
    /// Exception texts of the framework, from its resources.
    /// </summary>
    internal static class ExceptionMessages
    {
        public static string ViewDoesNotExistException => Resource.ExceptionMessageViewDoesNotExist;

        public static string IViewTypeMismatchException => Resource.ExceptionMessageIViewTypeMismatch;

        public static string DialogDoesNotExistException => Resource.ExceptionDialogDoesNotExist;

        public static string UnidentifiedTypeMessageButton => Resource.ExceptionMessageUnidentifiedType;

        public static string UnidentifiedTypeMessageIcon => Resource.ExceptionMessageUnidentifiedType;

        public static string UnidentifiedTypeMessageResult => Resource.ExceptionMessageUnidentifiedType;
    }
}
