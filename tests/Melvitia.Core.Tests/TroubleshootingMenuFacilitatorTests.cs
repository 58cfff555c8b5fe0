using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Core.Drive.Menus;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class TroubleshootingMenuFacilitatorTests
    {
        [Fact]
        public async Task Troubleshoot_with_an_empty_selection_opens_the_dialog_for_the_whole_drive()
        {
            var shown = new List<object>();
            var presenter = AnsweringStandIn.Create<ITroubleshootingPresenter>(
                ("ShowTroubleshootingDialogAsync", args => { shown.Add(args[0]); return Task.CompletedTask; }));
            var settings = AnsweringStandIn.Create<ITroubleshootingMenuFacilitatorSettings>(
                ("get_DriveType", _ => "Docs"),
                ("get_WorkspaceLocation", _ => Path.Combine(Path.GetTempPath(), "Workspace")));
            var facilitator = new TroubleshootingMenuFacilitator(presenter, settings, AnsweringStandIn.Create<ISubscriptionManager>());

            Assert.NotEmpty(facilitator.GetMenus(Array.Empty<FileSystemPath>()));
            Assert.True(await facilitator.TryExecuteCommandAsync("Troubleshoot", Array.Empty<FileSystemPath>(), CancellationToken.None));
            Assert.Null(Assert.Single(shown));
        }
    }
}
