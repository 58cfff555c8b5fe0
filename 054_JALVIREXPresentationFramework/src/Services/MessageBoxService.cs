using System;
using JALVIREX.PresentationFramework.Common;

namespace JALVIREX.PresentationFramework.Services
{
    /// <summary>
    /// The message boxes of the views and view models, shown through the themed message-box
    /// service on the UI thread.
    /// </summary>
    public static class MessageBoxService
    {
        public static MessageResult Show(string text, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
        {
            DevExpress.Mvvm.MessageResult Show() => new DevExpress.Xpf.Core.DXMessageBoxService().Show(
                text, caption, button.ToDevExMessageButton(), icon.ToDevExMessageIcon(), defaultResult.ToDevExMessageResult());
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            var result = dispatcher == null || dispatcher.CheckAccess() ? Show() : dispatcher.Invoke(Show);
            return result.ToMessageResult();
        }

        public static void ShowError(string message) => Show(message, Resource.MessageBoxTitleError, MessageButton.OK, MessageIcon.Error, MessageResult.OK);

        public static void ShowError(Exception ex) => ShowError(ex.Message);

        public static void ShowWarning(string message) => Show(message, Resource.MessageBoxTitleWarning, MessageButton.OK, MessageIcon.Exclamation, MessageResult.OK);

        public static MessageResult ShowConfirmation(string message) => Show(message, Resource.MessageBoxTitleConfirmation, MessageButton.YesNo, MessageIcon.Question, MessageResult.No);

        public static MessageResult ShowDeleteConfirmation(string message) => Show(message, Resource.MessageBoxTitleConfirmation, MessageButton.YesNo, MessageIcon.Exclamation, MessageResult.No);
    }
}
