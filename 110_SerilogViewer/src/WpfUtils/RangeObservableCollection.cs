using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SerilogViewer.WpfUtils
{
	/// <summary>
	/// An observable collection that takes many items at once with a single reset notification.
	/// </summary>
	public class RangeObservableCollection<T> : ObservableCollection<T>
	{
		/// <summary>
		/// Appends the items and notifies once; nothing is raised when there are none.
		/// </summary>
		public void AddRange(IEnumerable<T> items)
		{
			CheckReentrancy();

			var added = false;
			foreach(var item in items)
			{
				Items.Add(item);
				added = true;
			}

			if(!added)
				return;

			OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
			OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		/// <summary>
		/// Empties the collection and raises the reset notification.
		/// </summary>
		public void ClearAndNotify() => Clear();
	}
}
