using System.Linq;
using Newtonsoft.Json;
using SerilogViewer.Currency;
using Xunit;

namespace SerilogViewer.Tests
{
	public class FilterTests
	{
		[Fact]
		public void ExportedFilterReadBackMatchesItsOperatorByKind()
		{
			var isOneOf = FilterOperator.AllFilters.Single(f => f.Filter == EFilterOperator.IsOneOf);
			var json = JsonConvert.SerializeObject(new[] { new Filter("Level", isOneOf, "Error, Fatal") });

			var filter = JsonConvert.DeserializeObject<Filter[]>(json).Single();

			Assert.Equal("Level", filter.Property);
			Assert.Equal("Error, Fatal", filter.Value);
			Assert.Equal(isOneOf, filter.FilterOperator);
			Assert.NotEqual(FilterOperator.AllFilters.First(), filter.FilterOperator);
		}
	}
}
