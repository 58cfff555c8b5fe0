using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using DBXEngineWrapper;
using JALVIREX.SDK.Common;
using Autodesk.Common.Exceptions;

namespace JALVIREX.Addins.FileServices.Common.DbxUtils
{

    /// <summary>
    /// This class is not thread safe in general since it's just an implementation that would be wrapped in another public class that can be used concurrently.
    /// </summary>
    internal sealed class DbxEngineImpl : IDbxEngineImpl
    {
        #region Constructor

        /// <summary>
        /// Creates the implementation around the given AutoCAD utility.
        /// </summary>
        /// <param name="autoCADUtility"></param>
        public DbxEngineImpl(IAutoCADUtility autoCADUtility)
        {
            _autoCADUtility = autoCADUtility;
        }

        /// <summary>
        /// Host cleanup runs here on the finalizer thread, and only when InitializeObjectDBX
        /// completed and set _initialized.
        /// </summary>
        ~DbxEngineImpl()
        {
            if (_initialized)
                UnInitializeObjectDBX();
        }

        #endregion

        #region IDbxServiceBase implementation

        /// <summary>
        /// Gets the current instance of the IProviderPropertyManager
        /// </summary>
        public IProviderPropertyManager PropertyManagerInstance
        {
            get { return ExceptionUtils.GetNonNullOrThrow(_propertyManagerInstance, nameof(_propertyManagerInstance), nameof(PropertyManagerInstance)); }
        }

        /// <summary>
        /// This does nothing before Initialize has stored a manager. The refresh reads values from
        /// the stored manager, not from the passed properties, so that manager must already hold
        /// the new values.
        /// </summary>
        public void DbxPropertiesUpdated(IEnumerable<IProviderProperty> properties)
        {
            if (_propertyManagerInstance == null)
                return;

            bool objectDBXPropertiesModified = false;
            foreach (var ptyValue in properties)
            {
                // One matching name is enough to refresh the host once, which is why the loop
                // breaks on the first hit.
                if (string.Compare(ptyValue.Name, DbxPropertyNames.SearchPaths, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                    string.Compare(ptyValue.Name, DbxPropertyNames.MachineRegistryProductKey, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                    string.Compare(ptyValue.Name, DbxPropertyNames.UserRegistryProductKey, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    objectDBXPropertiesModified = true;
                    break;
                }
            }

            if (objectDBXPropertiesModified)
            {
                UpdateObjectDBXProperties();
            }
        }

        /// <summary>
        /// Initializes DBX. It's assumed that the implementation calls this after its initialized and the wrapping public class has called this first.
        /// So any public api of an implementation that uses IDbxEngineImpl should call the wrapping public class api Initialize to get properly initialized.
        /// </summary>
        /// <param name="propertyManagerInstance">Instance of IProviderPropertyManager</param>
        public void Initialize(IProviderPropertyManager propertyManagerInstance)
        {
            if (propertyManagerInstance == null)
                throw new ArgumentNullException(nameof(propertyManagerInstance));

            // The first non-null manager is kept. Later managers replace it only when
            // PropertiesModified reports a difference.
            if (_propertyManagerInstance == null)
            {
                _propertyManagerInstance = propertyManagerInstance;
            }

            if (_initialized)
            {                
                bool objectDBXPropertiesModified = false;
                // The new manager is stored before UpdateObjectDBXProperties runs. The refresh
                // reads through PropertyManagerInstance, so reversing these steps would push the
                // old values to the host.
                if(PropertiesModified(propertyManagerInstance, out objectDBXPropertiesModified))
                {
                    _propertyManagerInstance = propertyManagerInstance;
                    if (objectDBXPropertiesModified)
                    {
                        UpdateObjectDBXProperties();
                    }
                }
            }
            else
            {
                // _initialized is set only after InitializeObjectDBX returns. If it throws, the
                // next Initialize call tries again and the finalizer skips cleanup.
                InitializeObjectDBX();
                _initialized = true;
            }
        }

        #endregion

        #region Input Properties Changes

        /// <summary>
        /// Checks if the new IProviderPropertyManager property values are different from the current
        /// It checks if only on change has been made.
        /// It also sets an optional parameter indicating whether the objectDBX specific properties have been modified(so they can be updated)
        /// </summary>
        /// <param name="propertyManagerInstance"></param>
        /// <returns></returns>
        private bool PropertiesModified(IProviderPropertyManager propertyManagerInstance, out bool objectDBXPropertiesModified)
        {
            // Each comparison is between the stored manager and the new one, so a manager compared
            // with itself never reports a change.
            var sptModified = WasStringPropertyModified(DbxPropertyNames.SearchPaths, propertyManagerInstance);
            var mrpkModified = WasStringPropertyModified(DbxPropertyNames.MachineRegistryProductKey, propertyManagerInstance);
            var urpkModified = WasStringPropertyModified(DbxPropertyNames.UserRegistryProductKey, propertyManagerInstance);

            // Only the three string properties cause a host refresh. Changes to the bool settings
            // make the result true without touching the host.
            objectDBXPropertiesModified = (sptModified || mrpkModified || urpkModified);
            return DependsSettingPropertiesModified(propertyManagerInstance) || objectDBXPropertiesModified;
        }

        /// <summary>
        /// Checks to see if any of the depends dependency properties were modified
        /// </summary>
        /// <param name="propertyManagerInstance"></param>
        /// <returns></returns>
        private bool DependsSettingPropertiesModified(IProviderPropertyManager propertyManagerInstance)
        {
            var incFontFilesModified = WasBoolPropertyModified(DbxPropertyNames.IncludeFontFiles, propertyManagerInstance);
            var incPlotsModified = WasBoolPropertyModified(DbxPropertyNames.IncludePlotFiles, propertyManagerInstance);
            var imPtyModified = WasBoolPropertyModified(DbxPropertyNames.IncludePhotoMetricFiles, propertyManagerInstance);
            var incMatTextureModified = WasBoolPropertyModified(DbxPropertyNames.IncludeMaterialTextureFiles, propertyManagerInstance);
            var useStoredPathModified = WasBoolPropertyModified(DbxPropertyNames.UseStoredPaths, propertyManagerInstance);
            var incMetadataModified = WasBoolPropertyModified(DbxPropertyNames.IncludeReferenceMetadata, propertyManagerInstance);

            return incFontFilesModified || incPlotsModified || imPtyModified || incMatTextureModified || useStoredPathModified || incMetadataModified;
        }

        #endregion

        #region AutoCAD Specific Helpers

        /// <summary>
        /// Get properties that are a symptom to AutoCAD path
        /// </summary>
        /// <param name="searchPaths"></param>
        /// <param name="machineRegProductKey"></param>
        /// <param name="userRegProductKey"></param>
        private void GetObjectDBXProperties(out string searchPaths, out string machineRegProductKey, out string userRegProductKey)
        {
            // All three values come from the stored manager, which is the one passed to the host.
            searchPaths = GetPropertyAsString(DbxPropertyNames.SearchPaths);
            machineRegProductKey = GetPropertyAsString(DbxPropertyNames.MachineRegistryProductKey);
            userRegProductKey = GetPropertyAsString(DbxPropertyNames.UserRegistryProductKey);
        }

        private void UpdateObjectDBXProperties()
        {
            string newSearchPaths, newMachineRegProductKey, newUserRegProductKey;
            GetObjectDBXProperties(out newSearchPaths, out newMachineRegProductKey, out newUserRegProductKey);
            _autoCADUtility.UpdateHostAppParam(newSearchPaths, newMachineRegProductKey, newUserRegProductKey);
        }

        private void InitializeObjectDBX()
        {
            string searchPaths, machineRegProductKey, userRegProductKey;
            GetObjectDBXProperties(out searchPaths, out machineRegProductKey, out userRegProductKey);
            _autoCADUtility.InitializeHostApp(searchPaths, machineRegProductKey, userRegProductKey);
        }

        private void UnInitializeObjectDBX()
        {
            _autoCADUtility.CleanupHostApp();
        }

        #region Helpers

        private bool WasStringPropertyModified(string name, IProviderPropertyManager newProviderPropertyManager)
        {
            var (originalString, newString) = GetOriginalAndNewPropertyAsString(newProviderPropertyManager, name);
            // The comparison ignores case and culture, so "C:\Dwg" and "c:\dwg" count as
            // unchanged. Two nulls are equal, but null and "" count as different.
            return string.Compare(originalString, newString, StringComparison.InvariantCultureIgnoreCase) != 0;
        }

        /// <summary>
        /// Build a Tuple of the PropertyManager's current value string and the new IProviderPropertyManager value string
        /// </summary>
        /// <param name="newProviderPropertyManager"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private(string originalString, string newString) GetOriginalAndNewPropertyAsString(IProviderPropertyManager newProviderPropertyManager, string name)
        {
            return (GetPropertyAsString(name), newProviderPropertyManager.GetPropertyAsString(name));
        }

        /// <summary>
        /// Gets the current value of the string property from the IProviderPropertyManager
        /// </summary>
        /// <param name="name">The property name</param>
        /// <returns>The current property value</returns>
        private string GetPropertyAsString(string name)
        {
            return PropertyManagerInstance.GetPropertyAsString(name);
        }

        private bool WasBoolPropertyModified(string name, IProviderPropertyManager newProviderPropertyManager)
        {
            var (originalBool, newBool) = GetOriginalAndNewPropertyAsBool(newProviderPropertyManager, name);
            // A plain equality test, because GetPropertyAsBool always yields a value to compare.
            return originalBool != newBool;
        }

        /// <summary>
        /// Build a Tuple of the PropertyManager's current bool value and the new IProviderPropertyManager bool value
        /// </summary>
        /// <param name="newProviderPropertyManager"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private (bool originalBool, bool newBool) GetOriginalAndNewPropertyAsBool(IProviderPropertyManager newProviderPropertyManager, string name)
        {
            return (GetPropertyAsBool(name), newProviderPropertyManager.GetPropertyAsBool(name));
        }

        /// <summary>
        /// Gets the current value of the bool property from the IProviderPropertyManager
        /// </summary>
        /// <param name="name">The property name</param>
        /// <returns>The current property value</returns>
        private bool GetPropertyAsBool(string name)
        {
            return PropertyManagerInstance.GetPropertyAsBool(name);
        }

        #endregion

        #endregion

        #region Privates

        private bool _initialized; // false if DBX not initialized.
        private IAutoCADUtility _autoCADUtility;
        private IProviderPropertyManager _propertyManagerInstance;

        #endregion

    }
}
