using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.Analytics;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Drive.Menus;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// The upload wizard's analytics count a drop sent to the wizard: the drop menu passes on the tray's prompt answer.
/// </summary>
public sealed class UploadWithReferencesDropAnalyticsTests
{
    /// <summary>Records the analytics events sent; any other call returns null.</summary>
    public class Recorder : DispatchProxy
    {
        public List<AnalyticsEvent> Events { get; } = new List<AnalyticsEvent>();

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (args.Length > 0 && args[0] is AnalyticsEvent e) Events.Add(e);
            return null;
        }
    }

    private sealed class DropMenu : IUploadReferencesForDropMenu
    {
        public event Action<UploadOperationChoice> UploadOperationChosen;
        public event EventHandler<UploadReferencesDragDropExecutedEventArgs> DragDropExecuted { add { } remove { } }

        public void Choose(UploadOperationChoice choice) => UploadOperationChosen?.Invoke(choice);
    }

    private sealed class WizardCommand : IDataIngestionWizardCommand
    {
        public event Action CommandExecuting { add { } remove { } }
    }

    [Fact]
    public void A_drop_the_user_sends_to_the_wizard_counts_as_a_wizard_opened_by_drag_and_drop()
    {
        var analytics = DispatchProxy.Create<IAnalytics, Recorder>();
        var dropMenu = new DropMenu();
        _ = new UploadWithReferencesAnalyticsScopedWatcher(new UploadWithReferencesAnalytics(analytics),
            DispatchProxy.Create<IUploadReferencesMenuFacilitator, Recorder>(), new WizardCommand(), dropMenu);

        dropMenu.Choose(UploadOperationChoice.UploadSelectionOnly);
        dropMenu.Choose(UploadOperationChoice.UploadWizard);

        Assert.Equal("DragDrop", ((Recorder)(object)analytics).Events.Single().Label);
    }
}
