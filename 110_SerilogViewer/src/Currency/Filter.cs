using System.ComponentModel;

using System.Runtime.CompilerServices;



namespace SerilogViewer.Currency
{
	// Filter item bound to editing section controls.
	public class Filter : INotifyPropertyChanged
	{
		string? _property;
		string? _value;
		FilterOperator? _filterOperator;

		/// <summary>
		/// Parameterless form leaves property, operator and value null until set.
		/// </summary>
		public Filter()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Filter"/> class.
		/// </summary>
		/// <param name="property">Property to be filtered.</param>
		/// <param name="filterOperator">Operator of the filter.</param>
		/// <param name="value">Value to be applied for filter operator.</param>
		public Filter(string property, FilterOperator? filterOperator, string value)
		{
			this.Property = property;
			this.FilterOperator = filterOperator;
			this.Value = value;
		}

		/// <summary>
		/// Gets or sets property name.
		/// </summary>
		public string? Property
		{
			get => _property;
			set
			{
				// Null or empty keeps the previous name, yet change is still raised so bound
				// controls re-read the kept value.
				if(!string.IsNullOrEmpty(value))
					_property = value;
				this.NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the filter operator.
		/// </summary>
		public FilterOperator? FilterOperator
		{
			get => _filterOperator;
			set
			{
				// Null keeps the previous operator; change is still raised.
				if(value != null)
					_filterOperator = value;
				this.NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the filter value to be applied.
		/// </summary>
		public string? Value
		{
			get => _value;
			set
			{
				// Null or empty keeps the previous value; change is still raised.
				if(!string.IsNullOrEmpty(value))
					_value = value;
				this.NotifyPropertyChanged();
			}
		}

		public event PropertyChangedEventHandler? PropertyChanged;

		// This method is called by the Set accessor of each property.
		// The CallerMemberName attribute that is applied to the optional propertyName
		// parameter causes the property name of the caller to be substituted as an argument.
		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
