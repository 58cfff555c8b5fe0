// Stand-in for System.AddIn.Pipeline.QualificationDataAttribute: a name and value that a pipeline segment carries,
// which the host reads from the add-in's token.
namespace System.AddIn.Pipeline
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true)]
    public sealed class QualificationDataAttribute : Attribute
    {
        public QualificationDataAttribute(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
