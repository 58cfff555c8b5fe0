using System.Collections.Generic;
using System.Linq;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Testing.TestHarness.Models
{
    public static class ProviderPropertyModelExtensions
    {
        public static IEnumerable<ProviderPropertyModel> ToProviderPropertyModels(this IEnumerable<ProviderPropertyConfig> configs)
        {
            return configs.Select(c => new ProviderPropertyModel(c)).ToList();
        }
    }
}
