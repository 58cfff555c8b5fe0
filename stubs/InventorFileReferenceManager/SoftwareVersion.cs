// Stand-in for the Inventor file reference manager's software version record.
namespace InventorFileReferenceManager
{
    public sealed class SoftwareVersion
    {
        public long Major { get; set; }
        public string DisplayVersion { get; set; }
    }
}
