// Stand-in for the cloud services: one L2FS file or folder.
using System;
using System.Collections.Generic;

namespace CloudServices
{
    public sealed class L2fsItem
    {
        public string Id { get; set; }

        public string Type { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }

        public bool Hidden { get; set; }

        public bool Deleted { get; set; }

        /// <summary>Change number of the last change to this item (the sync feed's position).</summary>
        public long Seq { get; set; }

        public string CreatedBy { get; set; }

        public DateTimeOffset Created { get; set; }

        public string ModifiedBy { get; set; }

        public DateTimeOffset Modified { get; set; }

        public List<L2fsVersion> Versions { get; } = new List<L2fsVersion>();
    }
}
