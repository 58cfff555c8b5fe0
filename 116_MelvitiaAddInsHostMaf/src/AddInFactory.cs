using System.AddIn.Hosting;

namespace Melvitia.AddIns.Host.Maf {

    /// <summary>
    /// Provides methods and properties required to implement an <see cref="IAddInFactory"/>.
    /// </summary>
    internal sealed class AddInFactory : IAddInFactory {

        /// <summary>
        /// <see cref="IAddInFactory.CreateAddInProcess"/>
        /// </summary>
        public IAddInProcess CreateAddInProcess(Platform platform) {
            // Each call starts no process; the caller must call Start on the wrapper before use.
            return new AddInProcessWrapper(new AddInProcess(platform));
        }

    }

}
