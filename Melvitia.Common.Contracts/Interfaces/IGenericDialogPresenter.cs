using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IGenericDialogPresenter
{
    void ShowMessage(string? title, string? subtitle, string? messageText, string? helpLink);

    bool ShowOkCancelDialog(string? title, string? subtitle, string? messageText, string? helpLink, string? okButtonText = null);
}
