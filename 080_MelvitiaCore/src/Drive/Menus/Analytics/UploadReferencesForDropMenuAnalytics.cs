/*
 * Sends analytics events for the upload-with-references drop menu. The constructor subscribes to
 * two menu events. Each time one is raised, the handler builds an event in one category, sets one
 * custom dimension from the event data, and sends it. Dispose removes both handlers; until then
 * the menu holds a reference to this object and keeps it reporting.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using System;

namespace Melvitia.Core.Drive.Menus.Analytics
{
	internal sealed class UploadReferencesForDropMenuAnalytics : IDisposable
	{
		private readonly IAnalytics _analytics;
		private readonly IUploadReferencesForDropMenu _dropMenu;

		public UploadReferencesForDropMenuAnalytics(IUploadReferencesForDropMenu dropMenuFacilitator, IAnalytics analytics)
		{
			Check.IsNotNull(dropMenuFacilitator, nameof(dropMenuFacilitator));
			Check.IsNotNull(analytics, nameof(analytics));

			_analytics = analytics;
			_dropMenu = dropMenuFacilitator;

			// Hook into event(s)
			_dropMenu.UploadOperationChosen += TrackUploadPreference;
			_dropMenu.DragDropExecuted += TrackAlwaysUploadWithReferenceSetting;
		}

		private void TrackUploadPreference(UploadOperationChoice choice)
		{
			var analyticsEvent = new AnalyticsEvent(
				AnalyticsCategory.UploadWithReferencesForDragDrop,
				AnalyticsAction.UploadWithReferencesPreference,
				string.Empty);

			// The choice is recorded by its ToString() text.
			analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.UploadOperationChoice] = choice.ToString();
			_analytics.TrackEvent(analyticsEvent);
		}

		private void TrackAlwaysUploadWithReferenceSetting(object sender, UploadReferencesDragDropExecutedEventArgs e)
		{
			var analyticsEvent = new AnalyticsEvent(
				AnalyticsCategory.UploadWithReferencesForDragDrop,
				AnalyticsAction.UploadWithReferencesDragDrop,
				string.Empty);

			// The boolean setting is sent as the text "On" or "Off".
			analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.IsAlwaysUploadWithReferences] = e.IsAlwaysUploadWithReferencesSettingOn ? "On" : "Off";
			_analytics.TrackEvent(analyticsEvent);
		}

		public void Dispose()
		{
			_dropMenu.UploadOperationChosen -= TrackUploadPreference;
			_dropMenu.DragDropExecuted -= TrackAlwaysUploadWithReferenceSetting;
		}
	}
}
