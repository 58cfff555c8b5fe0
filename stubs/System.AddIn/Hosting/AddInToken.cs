// Stand-in for System.AddIn.Hosting.AddInToken: one add-in that AddInStore found with a whole pipeline to a host view.
// Activate runs the add-in in the host's process (its current application domain), not in the AddInProcess it is
// handed: this stand-in does not carry contracts across processes (Mono's remoting is not used), so that process is
// left running with nothing in it, and the security level is not applied. The add-in is created, its add-in-side
// adapter turns it into the contract and its host-side adapter turns the contract into the host view handed back.
using System.Collections.Generic;
using System.Reflection;

namespace System.AddIn.Hosting
{
    public sealed class AddInToken
    {
        private readonly AddInAttribute _addInAttribute;
        private readonly Type _addIn;
        private readonly Type _addInAdapter;
        private readonly Type _hostAdapter;

        internal AddInToken(Type addIn, Type addInAdapter, Type hostAdapter, IDictionary<AddInSegmentType, IDictionary<string, string>> qualificationData)
        {
            _addIn = addIn;
            _addInAdapter = addInAdapter;
            _hostAdapter = hostAdapter;
            _addInAttribute = (AddInAttribute)Attribute.GetCustomAttribute(addIn, typeof(AddInAttribute), false);
            QualificationData = qualificationData;
        }

        public string Name => _addInAttribute.Name;

        public string Description => _addInAttribute.Description;

        public AssemblyName AssemblyName => _addIn.Assembly.GetName();

        /// <summary>The names and values each segment of the add-in's pipeline carries, by segment.</summary>
        public IDictionary<AddInSegmentType, IDictionary<string, string>> QualificationData { get; }

        public T Activate<T>(AddInProcess process, AddInSecurityLevel level)
        {
            var addIn = Activator.CreateInstance(_addIn);
            var contract = Activator.CreateInstance(_addInAdapter, addIn);
            return (T)Activator.CreateInstance(_hostAdapter, contract);
        }
    }
}
