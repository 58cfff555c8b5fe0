/*
 * One page as the wizard frame sees it: name, label, which of Next, Back and Finish show, whether
 * Next and Finish are allowed, and its view model. Back has a Show flag but no Allow flag.
 */
namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IPageItem
    {
        string Name { get; }
        string Label { get; }
        bool ShowNext { get; }
        bool ShowBack { get; }
        bool ShowFinish { get; }
        bool AllowFinish { get; }
        bool AllowNext { get; }
        IPageViewModel ViewModel { get; }
    }
}
