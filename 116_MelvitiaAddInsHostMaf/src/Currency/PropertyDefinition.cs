using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.AddIns.Host.Maf.Currency
{
    /// <summary>
    /// Copies a property definition from the host view.
    /// </summary>
    internal class PropertyDefinition : IPropertyDefinition
    {
        internal PropertyDefinition(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.PropertyDefinition hostView)
        {
            Id = hostView.Id;
            FormatString = hostView.FormatString;
            ValueDataType = hostView.ValueDataType.FromHostViews();
            DisplayDataType = hostView.DisplayDataType.FromHostViews();
            IsVisible = hostView.IsVisible;
            DerivedPropertyIds = hostView.DerivedPropertyIds?.Select(d => d.Id).ToArray() ?? new string[0];
        }

        public string Id { get; }

        public string FormatString { get; }

        public PropertyDataType ValueDataType { get; }

        public PropertyDataType DisplayDataType { get; }

        public bool IsVisible { get; }

        public IEnumerable<string> DerivedPropertyIds { get; }
    }
}
