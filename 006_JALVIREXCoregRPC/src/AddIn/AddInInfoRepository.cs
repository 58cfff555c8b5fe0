/*
 * Exposes the fixed list of add-in descriptions, fetched once from HardCodedAddInInfos in the
 * constructor and kept unchanged afterwards.
 */
using System.Collections.Generic;

namespace JALVIREX.Core.gRPC.AddIn;

internal sealed class AddInInfoRepository : IAddInInfoRepository
{
    private readonly HardCodedAddInInfos _addInInfos = new();

    public AddInInfoRepository() => AddInInfos = _addInInfos.GetAllAddInInfos();

    public IEnumerable<IAddInInfo> AddInInfos { get; }
}
