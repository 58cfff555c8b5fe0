// Stand-in part of System.AddIn: what the add-in host program (stubs/AddInProcess) serves over .NET remoting, so that
// an add-in is created in that process: it loads the add-in and its add-in-side adapter and hands back the adapter,
// the contract, which reaches the host as a remoting proxy.
using System.Reflection;

namespace System.AddIn.Hosting
{
    internal sealed class AddInActivator : MarshalByRefObject
    {
        /// <summary>The assemblies the add-in and its adapter need are looked up in the pipeline and add-in folders given.</summary>
        public object Activate(string addInAssembly, string addInType, string adapterAssembly, string adapterType, string[] probeFolders)
        {
            AddInStore.AddProbeFolders(probeFolders);
            var addIn = Activator.CreateInstance(Assembly.LoadFrom(addInAssembly).GetType(addInType, true));
            return Activator.CreateInstance(Assembly.LoadFrom(adapterAssembly).GetType(adapterType, true), addIn);
        }

        /// <summary>It lives as long as its process.</summary>
        public override object InitializeLifetimeService() => null;
    }
}
