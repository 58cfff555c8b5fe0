/*
 * Logs each command that the home screen's analyzable view models raise and records an analytics
 * entry for it. The constructor subscribes to the presenter's current view models and to the
 * command router. It then watches the presenter's collection, so view models added later are
 * subscribed and removed ones are unsubscribed. Each CommandExecuting event is written to the log
 * under the Ux tag. It is also passed to the analytics recorder with its ID, source and job
 * command ID.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Presenters;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen;

internal class HomeScreenAnalytics : IHomeScreenAnalytics, ICreateOnStartupDependencies {
    public HomeScreenAnalytics(IHomeScreenPresenter presenter, IActivityCommandRouter commandRouter, ILogger logger, IAnalytics analytics) {
        Check.IsNotNull(presenter, nameof(presenter));
        Check.IsNotNull(commandRouter, nameof(commandRouter));
        Check.IsNotNull(logger, nameof(logger));
        Check.IsNotNull(analytics, nameof(analytics));
        _logger = logger.CreateContextLogger(tags: Tags.HomeScreen);
        _analytics = analytics;

        SubscribeToViewModels(presenter.AnalyzableViewModels);
        // The command router also raises CommandExecuting, so it is wrapped in a one-item list to
        // reuse the same subscription loop.
        SubscribeToViewModels(new List<IAnalyzableViewModel> { commandRouter });
        presenter.AnalyzableViewModels.CollectionChanged += HomeScreenPresenter_ViewModelsChanged;
    }

    /// <summary>
    /// A Replace action fills both NewItems and OldItems, so both lists are checked. A Reset
    /// supplies neither, so no subscription changes then.
    /// </summary>
    private void HomeScreenPresenter_ViewModelsChanged(object? sender, NotifyCollectionChangedEventArgs e) {
        if (e.NewItems != null) {
            SubscribeToViewModels(e.NewItems.OfType<IAnalyzableViewModel>());
        }

        if (e.OldItems != null) {
            UnsubscribeFromViewModels(e.OldItems.OfType<IAnalyzableViewModel>());
        }
    }

    private void SubscribeToViewModels(IEnumerable<IAnalyzableViewModel> viewModels) {
        foreach (var viewModel in viewModels) {
            viewModel.CommandExecuting += HomeScreenViewModel_CommandExecuting;
        }
    }
    private void UnsubscribeFromViewModels(IEnumerable<IAnalyzableViewModel> viewModels) {
        foreach (var viewModel in viewModels) {
            viewModel.CommandExecuting -= HomeScreenViewModel_CommandExecuting;
        }
    }

    private void HomeScreenViewModel_CommandExecuting(object? sender, CommandInfoEventArgs commandInfo) {
        _logger.Log(LogType.Information, Tags.Ux, null, "User executed command with ID \"{CommandId}\"", commandInfo.Id);
        _analytics.RecordCommand(commandInfo.Id, commandInfo.Source, jobCommandId: commandInfo.JobCommandId);
    }

    private readonly ILogger _logger;
    private readonly IAnalytics _analytics;
}
