/*
 * Records which entry point invoked the upload-with-references wizard. The context-menu command
 * maps to ContextMenu, the data-ingestion wizard command to HomeScreenUI, and a drag-drop choice
 * to upload with references maps to DragDrop. Each handler funnels into one call on the analytics
 * service. Subscriptions are made in the constructor and never removed, so the event sources keep
 * the watcher reachable through their handler references.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Core.Drive.Menus;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;
using Melvitia.Applications.Tray.Presenters;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.Analytics
{
    /// <summary>
    /// The Upload with reference dialog scoped analytics feature.
    /// </summary>
    internal sealed class UploadWithReferencesAnalyticsScopedWatcher
    {
        private readonly IUploadWithReferencesAnalytics _uploadWithReferencesAnalytics;

        public UploadWithReferencesAnalyticsScopedWatcher(
            IUploadWithReferencesAnalytics uploadWithReferencesAnalytics,
            IUploadReferencesMenuFacilitator uploadReferencesMenuFacilitator,
            IDataIngestionWizardCommand dataIngestionWizardCommand,
            IUploadReferencesForDropMenu uploadReferencesForDropMenu)
        {
            // All four dependencies are checked before any handler is attached, so a partly
            // subscribed watcher cannot result from a missing argument.
            Check.IsNotNull(uploadWithReferencesAnalytics, nameof(uploadWithReferencesAnalytics));
            Check.IsNotNull(uploadReferencesMenuFacilitator, nameof(uploadReferencesMenuFacilitator));
            Check.IsNotNull(dataIngestionWizardCommand, nameof(dataIngestionWizardCommand));
            Check.IsNotNull(uploadReferencesForDropMenu, nameof(uploadReferencesForDropMenu));

            _uploadWithReferencesAnalytics = uploadWithReferencesAnalytics;

            // Each of the three events is tied to exactly one InvokeWizardDialogSource value by
            // its handler below.
            uploadReferencesMenuFacilitator.UploadReferencesCommandExecuting += OnUploadReferencesCommandExecuting;
            dataIngestionWizardCommand.CommandExecuting += OnDataIngestionWizardCommandExecuting;
            uploadReferencesForDropMenu.UploadOperationChosen += OnDragDropUploadOperationChosen;
        }

        /// <summary>
        /// Only the UploadFileWithReferences choice counts as a wizard invocation; any other drop
        /// choice is ignored.
        /// </summary>
        private void OnDragDropUploadOperationChosen(UploadOperationChoice choice)
        {
            if (choice == UploadOperationChoice.UploadFileWithReferences)
            {
                TrackUploadWithReferenceCommand(InvokeWizardDialogSource.DragDrop);
            }
        }

        private void OnDataIngestionWizardCommandExecuting()
        {
            // Running the data-ingestion wizard command is attributed to the home screen UI.
            TrackUploadWithReferenceCommand(InvokeWizardDialogSource.HomeScreenUI);
        }

        private void OnUploadReferencesCommandExecuting()
        {
            TrackUploadWithReferenceCommand(InvokeWizardDialogSource.ContextMenu);
        }

        /// <summary>
        /// The single path every handler uses to reach the analytics service.
        /// </summary>
        private void TrackUploadWithReferenceCommand(InvokeWizardDialogSource source)
        {
            _uploadWithReferencesAnalytics.TrackUploadWithReferenceCommand(source);
        }
    }
}
