using System.Collections.Generic;
using JALVIREX.Common.Contracts;
using JALVIREX.SDK.Common;
using System.Configuration;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// Base class for legacy file services
    /// </summary>
    public class FileServiceBase
    {
        /// <summary>
        /// Starts with an empty manager so GetPropertyManagerInstance works before SetProperties is
        /// ever called.
        /// </summary>
        private ProviderPropertyManager _providerPropsMgr = new ProviderPropertyManager();

        /// <summary>
        /// Default constructor
        /// </summary>
        public FileServiceBase()
        {
            // A missing or unparsable setting leaves enableCrashReport false, so crash dialogs are
            // suppressed by default.
            string useCrashReport = ConfigurationManager.AppSettings["Provider.EnableCrashReportDialog"];
            bool enableCrashReport = false;

            bool.TryParse(useCrashReport, out enableCrashReport);


            if (!enableCrashReport)
            {
                // Adds to the current error mode rather than replacing it, so flags already set in
                // the process are kept.
                NativeMethods.SetErrorMode(NativeMethods.GetErrorMode() | ErrorModes.SEM_NOGPFAULTERRORBOX | ErrorModes.SEM_FAILCRITICALERRORS);
            }

        }

        /// <summary>
        /// Sets the properties which will be supplied on future calls
        /// </summary>
        /// <param name="properties">The Provider properties to set</param>
        /// <param name="values">The current values for the Provider properties</param>
        public virtual void SetProperties(ProviderProperty[] properties, IList<string> values)
        {
            // Any failure while building the new manager is swallowed, leaving the previous
            // manager in place.
            try
            {
                var propList = new List<JALVIREX.SDK.Common.ProviderProperty>();

                if (properties != null)
                {
                    foreach (var property in properties)
                    {
                        propList.Add(new JALVIREX.SDK.Common.ProviderProperty(property.Name, property.Id,
                          (JALVIREX.AddIns.Contracts.PropertyDataType)property.DataType, property.Description,
                          property.IsPublic, property.ReadOnly, property.DefaultValue,
                          new JALVIREX.SDK.Common.ProviderPropertyResult(property.ResultPropertyName,
                          (JALVIREX.AddIns.Contracts.PropertyDataType)property.ResultDataType, property.ResultIsGlobal)));
                    }
                }

                // Replaces the manager outright, discarding all earlier properties and values.
                _providerPropsMgr = new ProviderPropertyManager(propList.ToArray(), values);

            }
            catch
            {

            }
        }

        /// <summary>
        /// Updates the properties which will be supplied on future calls
        /// </summary>
        /// <param name="properties">The Provider properties to update</param>
        /// <param name="values">The current values for the Provider properties</param>
        public virtual void UpdateProperties(ProviderProperty[] properties, IList<string> values)
        {
            // A null array leaves the current manager untouched, unlike SetProperties, which would
            // reset it to an empty list.
            if (properties == null)
                return;

            var propList = new List<JALVIREX.SDK.Common.ProviderProperty>();

            if (properties != null)
            {
                foreach (var property in properties)
                {
                    propList.Add(new JALVIREX.SDK.Common.ProviderProperty(property.Name, property.Id,
                      (JALVIREX.AddIns.Contracts.PropertyDataType)property.DataType, property.Description,
                      property.IsPublic, property.ReadOnly, property.DefaultValue,
                      new JALVIREX.SDK.Common.ProviderPropertyResult(property.ResultPropertyName,
                      (JALVIREX.AddIns.Contracts.PropertyDataType)property.ResultDataType, property.ResultIsGlobal)));
                }
            }

            // Updates the existing manager in place instead of replacing it, and exceptions here
            // are not caught.
            _providerPropsMgr.UpdateProperties(propList.ToArray(), values);
        }

        /// <summary>
        /// Gets a property manager instance for the given property values
        /// </summary>
        /// <param name="properties">The property values for the call</param>
        /// <returns>The property manager instance</returns>
        public ProviderPropertyManagerInstance GetPropertyManagerInstance(IDictionary<string, string> properties)
        {
            // Each call gets its own instance built from the per-call property values over the
            // shared definitions.
            return this._providerPropsMgr.GetInstance(properties);
        }

    }
}
