namespace Melvitia.Derivative.Workflows.Interfaces
{
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Builds the export object of a registration; <paramref name="optionsId"/> names the advanced options it carries.
    /// </summary>
    public interface IExportBuilder
    {
        JObject? BuildExportObject(string exportType, IDictionary<string, object>? customParameters, out string? optionsId);
    }
}
