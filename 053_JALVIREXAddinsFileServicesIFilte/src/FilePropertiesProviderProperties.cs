/*
 * Holds the provider settings this IFilter add-in exposes. The static constructor fills a private
 * list once, with a single Bool entry keyed by ReturnBasicPropertiesIfIFilterNotFound, and Array
 * hands out copies of it.
 */
using System.Collections.Generic;
using System;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;

namespace JALVIREX.Addins.FileServices.IFilter
{

	public static class FilePropertiesProviderProperties
	{
		private static readonly List<ProviderProperty> _providerProperties;

		/// <summary>
		/// ToArray builds a new array on every read, so callers cannot change the registered list.
		/// </summary>
		public static ProviderProperty[] Array => _providerProperties.ToArray();

		static FilePropertiesProviderProperties()
		{
			_providerProperties = new List<ProviderProperty>();
			ProviderProperty item = new ProviderProperty(ProviderPropertyNames.ReturnBasicPropertiesIfIFilterNotFound, new Guid("{B1F3A244-CB3D-432C-9260-2A16B0F9DB7D}"), PropertyDataType.Bool, Resource.IFilterPropDesc_ReturnBasicPropertiesIfIFilterNotFound, true, false, "True", ProviderPropertyNames.IFilterNotFoundResult, PropertyDataType.Bool, false);
			_providerProperties.Add(item);
		}
	}
}
