using System;
using System.Linq;
using System.Windows.Input;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.ConnectingProjects;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.SubscriptionManager;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>The connecting-projects dialog follows the subscription manager's work on each direction.</summary>
public sealed class ConnectingProjectsTests
{
    private sealed class ShowUrl : IShowUrlCommandFactory
    {
        public ICommand Create(string url) => null!;
    }

    [Fact]
    public void A_removal_the_subscription_manager_starts_shows_in_progress()
    {
        EventHandler<SubscriptionProcessingEventArgs>? processing = null;
        var manager = AnsweringStandIn.Create<ISubscriptionManager>(("add_SubscriptionProcessing", a => processing = (EventHandler<SubscriptionProcessingEventArgs>)a[0]));
        var viewModel = new ConnectingProjectsViewModel(AnsweringStandIn.Create<IUserInterfaceContext>((nameof(IUserInterfaceContext.BeginExecuteOnUIThread), a => { ((Action)a[0])(); return null!; })),
            AnsweringStandIn.Create<IVirtualFileSystemLocator>(), manager, new ShowUrl());
        var removal = viewModel.AllWorkflowData.Last();
        removal.TotalProjectsBeingUpdated = 1;

        processing!(manager, new SubscriptionProcessingEventArgs(AnsweringStandIn.Create<ISubscription>(), SubscriptionOperation.Unsubscribe));

        Assert.Equal(ConnectingProjectsWorkflowData.ProjectWorkflowDataState.InProgress, removal.State);
    }
}
