using System.Collections.Generic;



using System.Runtime.CompilerServices;

namespace SerilogViewer.Currency
{
	// Used as a ComboBox item. Also used for comparison in ViewState.
	public class FilterOperator
	{
		public FilterOperator(EFilterOperator filter, string name)
		{
			this.Filter = filter;
			this.Name = name;
		}

		public EFilterOperator Filter { get; }
		public string Name { get; }
		public override string ToString() => this.Name;

		// Needed for Combobox item equality check.
		public override int GetHashCode() => this.Name.GetHashCode();

		// Needed for Combobox item equality check.
		public override bool Equals(object obj)
		{
			// Equality goes by operator kind only, so a restored instance matches the one in
			// AllFilters.
			if(obj is not FilterOperator item)
				return false;

			return item.Filter == this.Filter;
		}

		/// <summary>
		/// Each access builds new instances, so matching relies on Equals, not on reference.
		/// </summary>
		public static IEnumerable<FilterOperator> AllFilters => new[]
		{
			new FilterOperator(EFilterOperator.Equals, "="),
			new FilterOperator(EFilterOperator.NotEquals, "<>"),
			new FilterOperator(EFilterOperator.IsOneOf, "Is One Of")
		};
	}

	public enum EFilterOperator { Equals, NotEquals, IsOneOf }
}
