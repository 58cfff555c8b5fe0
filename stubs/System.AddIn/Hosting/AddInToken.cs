// Stand-in for System.AddIn.Hosting.AddInToken: one add-in that AddInStore found with a whole pipeline to a host view, in
// its add-in folder. Activate runs the add-in in the AddInProcess it is handed (started if it doesn't run): there the
// add-in is created from its file in that folder (which that process probes first) and its add-in-side adapter turns it
// into the contract, which Mono's .NET remoting carries to the host (TCP on 127.0.0.1); the host-side adapter turns the
// contract into the host view handed back. The security level is not applied: the add-in process runs with the host's
// rights.
using System.Collections.Generic;
using System.Reflection;

namespace System.AddIn.Hosting
{
    public sealed class AddInToken
    {
        private readonly AddInAttribute _addInAttribute;
        private readonly Type _addIn;
        private readonly string _addInFile;
        private readonly Type _addInAdapter;
        private readonly Type _hostAdapter;
        private readonly string[] _probeFolders;

        internal AddInToken(Type addIn, string addInFile, Type addInAdapter, Type hostAdapter, IDictionary<AddInSegmentType, IDictionary<string, string>> qualificationData, string[] probeFolders)
        {
            _probeFolders = probeFolders;
            _addIn = addIn;
            _addInFile = addInFile;
            _addInAdapter = addInAdapter;
            _hostAdapter = hostAdapter;
            _addInAttribute = (AddInAttribute)Attribute.GetCustomAttribute(addIn, typeof(AddInAttribute), false);
            QualificationData = qualificationData;
        }

        public string Name => _addInAttribute.Name;

        public string Description => _addInAttribute.Description;

        /// <summary>The add-in's type, with its namespace.</summary>
        public string AddInFullName => _addIn.FullName;

        /// <summary>The version its AddInAttribute gives, or null.</summary>
        public string Version => _addInAttribute.Version;

        public AssemblyName AssemblyName => AssemblyName.GetAssemblyName(_addInFile);

        /// <summary>The names and values the add-in's segment carries (AddInSegmentType.AddIn).</summary>
        public IDictionary<AddInSegmentType, IDictionary<string, string>> QualificationData { get; }

        public T Activate<T>(AddInProcess process, AddInSecurityLevel level)
        {
            if (process.ProcessId == -1)
            {
                process.Start();
            }

            var contract = process.Activator.Activate(_addInFile, _addIn.FullName, _addInAdapter.Assembly.Location, _addInAdapter.FullName, _probeFolders);
            return (T)Activator.CreateInstance(_hostAdapter, contract);
        }
    }
}
