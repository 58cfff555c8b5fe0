using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddIns.Protobufs
{
    internal static class IProcessCfgExtension
    {
        /// <summary>Reads the stored numbers back as the contract enum.</summary>
        public static IReadOnlyCollection<ProcessesType> GetCfgOptions(IEnumerable<int> options)
            => options.Select(o => (ProcessesType)o).ToList();
    }
}
