// Stand-in for System.AddIn.AddInAttribute: marks an add-in class with its name and description.
namespace System.AddIn
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddInAttribute : Attribute
    {
        public AddInAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Version { get; set; }

        public string Description { get; set; }

        public string Publisher { get; set; }
    }
}
