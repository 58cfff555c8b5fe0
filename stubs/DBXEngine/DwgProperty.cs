// Stand-in for one drawing property (summary, custom, block attribute) that the engine reads and writes.
namespace DBXEngine
{
    public sealed class DwgProperty
    {
        public string SetId { get; set; }
        public string Id { get; set; }
        public string DataType { get; set; }
        public string Value { get; set; }
    }
}
