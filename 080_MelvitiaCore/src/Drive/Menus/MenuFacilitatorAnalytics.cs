/*
 * Records one analytics command for each menu command attempt reported by the facilitator
 * reporter, tagged with the source "ContextMenu" and a Success or Failure status. The handler is
 * attached in the constructor and detached in Dispose, so no records are made after disposal.
 */
namespace Melvitia.Core.Drive.Menus
{
    using System;
    using System.Collections.Generic;
    using Autodesk.Extensions;
    using Melvitia.Common.Contracts.Currency;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities.ExtensionMethods;

    internal sealed class MenuFacilitatorAnalytics : IDisposable
    {
        private const string Source = "ContextMenu";
        private const string SuccessStatus = "Success";
        private const string FailureStatus = "Failure";

        private readonly IMenuFacilitatorReporter _menuFacilitiesReporter;
        private readonly IAnalytics _analytics;

        public MenuFacilitatorAnalytics(IMenuFacilitatorReporter menuFacilitiesReporter, IAnalytics analytics)
        {
            Check.IsNotNull(menuFacilitiesReporter, nameof(menuFacilitiesReporter));
            Check.IsNotNull(analytics, nameof(analytics));

            this._menuFacilitiesReporter = menuFacilitiesReporter;
            this._analytics = analytics;

            this._menuFacilitiesReporter.MenuCommandExecutionAttempted += this.MenuFacilitiesReporter_MenuCommandExecutionAttempted;
        }

        public void Dispose()
        {
            // Without this call the reporter keeps a reference to this object and keeps calling
            // the handler.
            this._menuFacilitiesReporter.MenuCommandExecutionAttempted -= this.MenuFacilitiesReporter_MenuCommandExecutionAttempted;
        }

        /// <summary>
        /// For example, a failed "CopyWebLink" attempt becomes RecordCommand("CopyWebLink",
        /// "ContextMenu", {Status: "Failure"}). The menu id is passed on unchanged.
        /// </summary>
        private void MenuFacilitiesReporter_MenuCommandExecutionAttempted(object sender, MenuCommandExecutionAttemptedEventArgs e)
        {
            var dimensions = new Dictionary<AnalyticsCustomDimensions, string>()
            {
                { AnalyticsCustomDimensions.Status, e.Succeeded ? SuccessStatus : FailureStatus },
            };

            this._analytics.RecordCommand(e.MenuId, Source, dimensions);
        }
    }
}
