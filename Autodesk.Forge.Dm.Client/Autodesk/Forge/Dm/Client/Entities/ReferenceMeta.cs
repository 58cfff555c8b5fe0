using Autodesk.Forge.Dm.Client.Entities.Generic;

namespace Autodesk.Forge.Dm.Client.Entities
{
    public class ReferenceMeta
    {
        public string? FromId { get; set; }

        public string? ToId { get; set; }

        /// <summary>The entity the reference points to.</summary>
        public ForgeEntity To { get; set; } = null!;

        public ReferenceMetadata Metadata { get; set; } = new ReferenceMetadata();
    }
}
