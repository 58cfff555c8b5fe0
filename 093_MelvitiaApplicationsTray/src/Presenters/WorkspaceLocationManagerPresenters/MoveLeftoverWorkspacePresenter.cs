/*
 * Tells the user about a leftover workspace when the location manager's
 * CheckForAndFixLeftoverWorkspace returns a path. The message box builder is assembled on the
 * calling thread, and only Build and Show are run through the UI context's ExecuteOnUIThread. The
 * box holds a title and subtitle with the product name, a bold note, and two bulleted items with
 * the path as a clickable link beneath the first. It ends with a help link and an OK button.
 */
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using System.Globalization;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Presenters.WorkspaceLocationManagerPresenters
{
    sealed class MoveLeftoverWorkspacePresenter : IMoveLeftoverWorkspacePresenter
    {
        /// <summary>
        /// The prefix marks a top-level bullet. The indent places a different marker under a bullet
        /// for the nested path line.
        /// </summary>
        private const string _bulletPointPrefix = "\u2022  ";
        private const string _bulletPointIndent = "  \u26ac  ";

        private readonly IWorkspaceLocationManager _workspaceLocationManager;
        private readonly IUserInterfaceContext _uiContext;
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;

        public MoveLeftoverWorkspacePresenter(IWorkspaceLocationManager workspaceLocationManager, IUserInterfaceContext uiContext, IMessageBoxBuilderFactory messageBoxBuilderFactory, IShowUrlCommandFactory showUrlCommandFactory)
        {
            _workspaceLocationManager = workspaceLocationManager;
            _uiContext = uiContext;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
            _showUrlCommandFactory = showUrlCommandFactory;
        }

        public void CheckIfNeedToMoveLeftoverWorkspaceAndNotify()
        {
            var path = _workspaceLocationManager.CheckForAndFixLeftoverWorkspace();
            // A null path means nothing is reported and no dialog is created.
            if (path != null)
            {
                ShowDialog(path);
            }
        }

        private void ShowDialog(string path)
        {
            // Only the builder setup runs here. Build and Show, which create and display the
            // window, are passed to ExecuteOnUIThread.
            var dialog = CreateDialog(path);
            _uiContext.ExecuteOnUIThread(() =>
            {
                var window = dialog.Build();
                window.Show();
            });
        }

        private IMessageBoxBuilder CreateDialog(string path)
        {
            string productName = Branding.Properties.Resources.ProductNameShort;
            string title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MoveLeftoverWorkspaceTitle, productName);
            string subTitle = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MoveLeftoverWorkspaceSubtitle, productName);

            // A local function handed to AddRichText so the note is rendered in bold.
            void BoldNoteText(MessageBoxBuilder.IRichTextOptions options) => options.AddBoldText(Properties.Resources.MoveLeftoverWorkspaceNote);

            // Produces the help link and its command through out parameters, and both are given to
            // AddHelp below.
            Help.CreateShowUrlLinkAndCommand(_showUrlCommandFactory, "https://help.vendor.example/view/CONNECT/{0}/?guid=Move_Leftover_Workspace", out var helpLink, out var helpCommand);

            return _messageBoxBuilderFactory.Create()
                .AddTitle(title)
                .AddSubTitle(subTitle)
                .AddRichText(BoldNoteText)
                .AddText(_bulletPointPrefix + Properties.Resources.MoveLeftoverWorkspaceListText1)
                .AddRichText(options =>
                {
                    options.AddText(_bulletPointIndent);
                    // The path serves as both the link text and the target of a show-URL command,
                    // so clicking the link passes the path to that command.
                    ICommand command = _showUrlCommandFactory.Create(path);
                    options.AddHyperLinkedText(path, command);
                })
                .AddText(_bulletPointPrefix + Properties.Resources.MoveLeftoverWorkspaceListText2)
                .AddHelp(helpLink, helpCommand)
                .AddOkButton();
        }
    }
}
