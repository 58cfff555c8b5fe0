// Stand-in for MaxFileUtilities.DataModel.ExternalDependency: one external file a scene uses.
using System;

namespace MaxFileUtilities.DataModel
{
    public class ExternalDependency
    {
        public Guid assetId;
        public string assetType;
        public string fileName;
        public string resolvedFileName;

        public override string ToString() => $"{assetId},{assetType},{fileName},{resolvedFileName}";
    }
}
