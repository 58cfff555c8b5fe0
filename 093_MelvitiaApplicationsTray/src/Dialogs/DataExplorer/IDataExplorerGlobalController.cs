/*
 * Reports whether the data explorer's global state is valid, raises ValidStateChanged when that
 * changes, and gives details of an invalid state.
 */
using System;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
	internal interface IDataExplorerGlobalController
	{
		event EventHandler ValidStateChanged;

		bool IsValid { get; }
		InvalidStateDetails GetInvalidStateDetails();
	}
}
