/*
 * Holds the string keys that name this add-in's two IFilter-not-found provider properties.
 */
namespace JALVIREX.Addins.FileServices.IFilter {
    public static class ProviderPropertyNames {
        public static readonly string ReturnBasicPropertiesIfIFilterNotFound = "IFilter.NotFound.ReturnBasicProperties";
        public static readonly string IFilterNotFoundResult = "IFilter.NotFound.Result";
    }
}
