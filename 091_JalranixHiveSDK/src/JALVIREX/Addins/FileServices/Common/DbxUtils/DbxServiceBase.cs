using Autodesk.Common.Exceptions;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using System.Collections.Generic;

namespace JALVIREX.Addins.FileServices.Common.DbxUtils
{
    /// <summary>
    /// Base class for dbx services that contains common functionality
    /// </summary>
    public abstract class DbxServiceBase : IDbxServiceBase
    {
        #region Base abstract implementation

        /// <summary>
        /// Gets the current instance of the IProviderPropertyManager
        /// </summary>
        public IProviderPropertyManager PropertyManagerInstance
        {
            // Reads the shared static impl, so every service instance sees the same property
            // manager.
            get { return ((Common.DbxUtils.DbxEngineImpl)DbxEngineImpl).PropertyManagerInstance; }
        }

        /// <summary>
        /// Updates the implementation instance to use the received property management instance.
        /// </summary>
        /// <param name="propertyManagerInstance">The IProviderPropertyManager instance to use</param>
        public void UpdateInstance(IProviderPropertyManager propertyManagerInstance)
        {
            DbxEngineImpl.Initialize(propertyManagerInstance);
        }

        /// <summary>
        /// Invoked when properties have been updated
        /// </summary>
        /// <param name="properties"></param>
        public static void PropertiesUpdated(IEnumerable<IProviderProperty> properties)
        {
            // Static and null-conditional. Until some service has been constructed, property
            // updates are dropped without error.
            _dbxEngineImpl?.DbxPropertiesUpdated(properties);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Public constructor, stores the shared IDbxEngineImpl instance and initializes it with the received property manager.
        /// </summary>
        /// <param name="dbxEngineImpl"></param>
        /// <param name="propertyManagerInstance"></param>
        public DbxServiceBase(IDbxEngineImpl dbxEngineImpl, IProviderPropertyManager propertyManagerInstance)
        {
            // The impl is stored in a static field, so the most recently constructed service
            // replaces it for all instances.
            _dbxEngineImpl = dbxEngineImpl ?? throw new System.ArgumentNullException(nameof(dbxEngineImpl));
            // The first construction starts the host. Later constructions only refresh the host
            // when the new manager's properties differ from the stored one.
            UpdateInstance(propertyManagerInstance);
        }

        /// <summary>
        /// Static reference to the impersonated IDbxEngineImpl instance
        /// </summary>
        private static IDbxEngineImpl _dbxEngineImpl;

        /// <summary>
        /// Gets the _dbxEngineImpl, throws if it has not been set.
        /// </summary>
        private static IDbxEngineImpl DbxEngineImpl => ExceptionUtils.GetNonNullOrThrow(_dbxEngineImpl, nameof(_dbxEngineImpl), nameof(DbxEngineImpl));

        #endregion
    }
}
