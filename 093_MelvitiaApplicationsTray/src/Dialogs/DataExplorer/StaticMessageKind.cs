/*
 * ViewType chooses among a static message view, a loading view and a property view;
 * StaticMessageKind lists the data explorer's static messages.
 */
namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
	public enum ViewType
	{
		StaticMessageView,
		Loading,
		PropertyView,
	}

	internal enum StaticMessageKind
	{
		GettingStarted,
		NoSelection,
		MultipleSelection,
		OutsideCone,
		NotSynced,
		HttpError,
		InvalidGlobalState,
	}
}
